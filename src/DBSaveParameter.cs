/// <summary>
/// Parts of the player record that a save sends to the web service; Player.GetUpdateDataDictionary
/// turns each into its key.
/// </summary>
public enum DBSaveParameter {
	Levels,
	Lives,
	Booster1,
	Booster2,
	Booster3,
	Potion,
	Garden
}
