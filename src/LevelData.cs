/// <summary>
/// One entry of Game/LevelsDataJSON/levelsData{mapPart}: the level's type, whether the map marks it
/// hard, and its 1, 2 and 3 star scores.
/// </summary>
public class LevelData {
	public LevelType levelType;
	public bool hardLevel;
	public int[] scoreStars;
}
