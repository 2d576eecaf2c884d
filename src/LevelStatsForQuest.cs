using System.Collections.Generic;

/// <summary>
/// What happened in the current level, for the quests: every destroyed ball or used booster and
/// combo, the balls a fire chakra destroyed, flowers, Desmond's stands and new stars.
/// </summary>
public class LevelStatsForQuest {
	public WBallType destroyerBallType;
	public ICollection<WBallType> allDestroyedBalls = new List<WBallType>();
	public int collectedFlowers;
	public int desmondStandsDestroyed;
	public int newStarsCount;

	Dictionary<WBallType, int> destroyedBalls = new Dictionary<WBallType, int>();
	Dictionary<WBallType, int> destroyedWithChakra = new Dictionary<WBallType, int>();

	public void AddDestroyedBall(WBallType type) {
		allDestroyedBalls.Add(type);
		AddTo(destroyedBalls, type);
	}

	public void AdToDictWithChackra(WBallType type) {
		AddTo(destroyedWithChakra, WBall.UnspecialType(type));
	}

	/// <summary>
	/// A colour counts its power-up balls too, and a power-up counts that power on every colour, as
	/// the quest texts say ("red marbles", "use slow power-up").
	/// </summary>
	public int GetNumberOf(WBallType type) {
		int count = 0;
		foreach (KeyValuePair<WBallType, int> pair in destroyedBalls) {
			if (WBall.IsPowerup(type) ? WBall.IsPowerup(pair.Key) && PowerName(pair.Key) == PowerName(type) : WBall.UnspecialType(pair.Key) == type) {
				count += pair.Value;
			}
		}
		return count;
	}

	/// <summary>
	/// Balls of the secondary colour (any: all) destroyed by the primary destroyer; only the fire
	/// chakra is counted.
	/// </summary>
	public int GetNumberOf(WBallType primary, WBallType secondary) {
		int count = 0;
		if (primary != WBallType.firechakra_ball) {
			return count;
		}
		foreach (KeyValuePair<WBallType, int> pair in destroyedWithChakra) {
			if (secondary == WBallType.any || pair.Key == secondary) {
				count += pair.Value;
			}
		}
		return count;
	}

	/// <summary>
	/// Takes the booster and combo uses out of allDestroyedBalls, so that an "any marbles" quest
	/// counts balls only; GetNumberOf still counts them.
	/// </summary>
	public void CleanUp() {
		List<WBallType> balls = new List<WBallType>();
		foreach (WBallType type in allDestroyedBalls) {
			// Index 0 of possibleBoosterTypes is "any", which stays.
			if (System.Array.IndexOf(WQuests.possibleBoosterTypes, type) < 1 && System.Array.IndexOf(WQuests.possibleComboTypes, type) < 0) {
				balls.Add(type);
			}
		}
		allDestroyedBalls = balls;
	}

	static void AddTo(Dictionary<WBallType, int> counts, WBallType type) {
		int count;
		counts.TryGetValue(type, out count);
		counts[type] = count + 1;
	}

	static string PowerName(WBallType type) {
		string name = type.ToString();
		return name.Substring(name.IndexOf('_') + 1);
	}
}
