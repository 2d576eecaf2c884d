/// <summary>
/// Best result of one level; saved per level number inside the player record.
/// </summary>
public class LevelStats {
	public int pointsCollected;
	public int starsCollected;

	public LevelStats() {
	}

	public LevelStats(int pointsCollected, int starsCollected) {
		this.pointsCollected = pointsCollected;
		this.starsCollected = starsCollected;
	}
}
