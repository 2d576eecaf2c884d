/// <summary>
/// Read by name from the levelsData JSON. The value indexes WPopupLevelPlay.levelTypeSprites, whose
/// order is the order of the level descriptions: none, destroy all, timed, dragonfly, desmond.
/// </summary>
public enum LevelType {
	NONE,
	DESTROY_ALL,
	TIMED,
	DRAGONFLY,
	DESMOND
}
