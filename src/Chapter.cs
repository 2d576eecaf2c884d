/// <summary>
/// Progress through one chapter (one map part) of levels startLevel..endLevel. A value type: the
/// code copies a chapter out of the dictionary, changes it and writes it back.
/// </summary>
public struct Chapter {
	public string name;
	public int starsCollected;
	public int starsAvailable;
	public int levelsCompleted;
	public int startLevel;
	public int endLevel;

	// The chapter's number is its key in WPlayer's dictionary and its level count is
	// endLevel - startLevel + 1, so neither is kept.
	public Chapter(string name, int number, int starsCollected, int starsAvailable, int levelsCompleted, int numberOfLevels, int startLevel, int endLevel) {
		this.name = name;
		this.starsCollected = starsCollected;
		this.starsAvailable = starsAvailable;
		this.levelsCompleted = levelsCompleted;
		this.startLevel = startLevel;
		this.endLevel = endLevel;
	}
}
