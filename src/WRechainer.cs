/*
 * Rebuilds each level path's chains once balls are marked for destruction. SomethingDestroyed
 * raises a static flag and adds counts and positions into per-category sums.
 * RechainWithoutDestroyedBalls_All then splits every old chain at the destroyed balls, plays their
 * effects, and through AfterDestroying awards category scores, runs any special-ball behaviour and
 * clears the sums. When nothing was reported, it only resets speed from the game flow.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
public class WRechainer
{
	/// <summary>
	/// Set by SomethingDestroyed and cleared after each path is rebuilt; the rebuild runs only when
	/// it is set.
	/// </summary>
	static bool isSomethingDestroyed = false;

	private const int MATCH3 = 0;
	private const int SPECIAL = 1;
	private const int BOOSTER = 2;

	/// <summary>
	/// Per-category counts and summed positions, indexed by MATCH3, SPECIAL and BOOSTER.
	/// </summary>
	static int[] sums = new int[3] ;
	static Vector3[] positionSums = new Vector3[3];


	static Vector3 positionOfScore;
	static int sum;
	/// <summary>
	/// The last special ball destroyed during a rebuild; AfterDestroying runs its behaviour and
	/// then resets it to any.
	/// </summary>
	static WBallType specialBehaviourType;

	public static void SomethingDestroyed(int match3 = 0, int special = 0, int booster = 0, Vector3 position = default (Vector3))
	{
		isSomethingDestroyed = true;
		FillSums (match3, special, booster, position);
	}

	/// <summary>
	/// Each category sums the positions passed, as it sums the counts.
	/// </summary>
	static void FillSums(int match3, int special, int booster, Vector3 position)
	{
		// Only the first non-zero count is recorded: SomethingDestroyed(2, 1) adds 2 to MATCH3 and
		// nothing to SPECIAL.
		if (match3 != 0 )
		{
			sums [MATCH3] += match3;
			positionSums [MATCH3] += position;
		}
		else if (special != 0 )
		{
			sums [SPECIAL] += special;
			positionSums [SPECIAL] += position;
		}
		else if (booster != 0)
		{
			sums [BOOSTER] += booster;
			positionSums [BOOSTER] += position;
		}
	}

	static void RestartSums()
	{
		sums [MATCH3] = 0;
		sums [SPECIAL] = 0;
		sums [BOOSTER] = 0;
		positionSums = new Vector3[3];
		positionOfScore = new Vector3 ();
	}


	public static void RechainWithoutDestroyedBalls_All()
	{
		if (isSomethingDestroyed)
		{
			positionOfScore = Vector3.zero;
			sum = 0;
			foreach (WLevelPath levelPath in WMain.Instance.levelPaths)
			{
				RechainWithoutDestroyedBalls_COC(levelPath);
			}
			AfterDestroying();
		}
		else
		{
			WMain.Instance.SetSpeedByGameFlow();
		}


	}

	static void RechainWithoutDestroyedBalls_COC(WLevelPath levelPath)
	{
		WChainOfChains chainOfChains = new WChainOfChains(levelPath);
		WChain prev = null;
		bool firstChainInserted;
		// Example: an old chain A B x C D with x marked gives two new chains. [A B] is built from
		// the old chain and inherits from it, and [C D] is built fresh.
		foreach (WChain oldChain in levelPath.chainOfAllBalls.linkedListImplementation)
		{
			WPearl.SuperInit();
			firstChainInserted = true;
			WChain newChain = null;
			if (oldChain == null || oldChain.Count() == 0 )
			{
				continue;
			}
			foreach (WBall ball in oldChain.linkedListImplementation)
			{
				if (ball.IsForDestroying)
				{
					// Only balls within the path's coordinate range are scored and exploded; all
					// others go straight back to the pool.
					if (ball.positionInPath >= 0 && ball.positionInPath < levelPath.pathCordinatesArray.Length)
					{
						sum++;
						DestroyBall(ball);
						if (WBall.IsSpecial(ball))
							specialBehaviourType = ball.Type;

						WPearl.SuperDestroy(ball, newChain);
					}
					else
					{//Asuming that balls here are behind the begining of path, devided by chakra ball when shot
						WBallPool.InstancePath.Add(ball);
					}

					// A destroyed ball closes the chain being built, and the last non-empty chain
					// is kept in prev.
					if (newChain != null)
					{
						prev = newChain;
					}
					newChain = null;
					continue;
				}

				WPearl.SuperDontDestroy(ball);
				if (newChain == null)
				{	
					// Only the first new chain cut from each old chain inherits from it, through
					// the three-argument constructor. No chain inherits when the old chain was
					// moving because of an insertion. collidedBallsChain is moved to that heir.
					if (firstChainInserted && oldChain.causeOfMovement != WChain.CauseOfMovement.BALLINSERTED)
					{
						newChain = new WChain(chainOfChains, oldChain, prev);
						if (WMain.Instance.collidedBallsChain == oldChain)
						{
							WMain.Instance.collidedBallsChain = newChain;
						}
						firstChainInserted = false;
					} else {
						newChain = new WChain(chainOfChains);
					}
					chainOfChains.AddLast(newChain);

				}
				newChain.AddLast(ball);
			}
			if (newChain != null)
			{
				prev = newChain;
			}
		}
		isSomethingDestroyed = false;
		levelPath.chainOfAllBalls = chainOfChains;
	}

	static void DestroyBall(WBall ball)
	{
		// The firefly hook runs first. Skulls, mines and all other types each get their own effect
		// before the ball returns to the pool and is added to the stats.
		SpecialDestroy(ball);
		Vector3 newPos = ball.transform.position;
		if (ball.Type == WBallType.skull_ball)
		{
			WSkull.InstantiateFX(ball);
		}
		else if (ball.Type == WBallType.mine_ball)
		{
			WMine.DoMineExplosion(ball.gameObject.transform);
		}
		else
		{
			WTextureResources.instance.InstantiateExplosion(newPos, ball.Type);
		}
		positionOfScore += newPos;
		WSingletoneAudioController.Instance.PlaySound("ballsDestroyed");
		WBallPool.InstancePath.Add(ball);
		WMain.Instance.stats.AddDestroyedBall(ball.type);
	}

	static void SpecialDestroy(WBall ball)
	{
		WFirefly.DestroyingBall(ball);
	}

	static void AfterDestroying()
	{
		// Scores are given only if the rebuild destroyed at least one ball in range. Each
		// category's popup is placed at its summed position divided by its count.
		if (sum > 0)
		{
			if (sums[MATCH3] > 0)
			{
				WHUD.instance.IncreseScoreTask(sums[MATCH3], positionSums[MATCH3] / sums[MATCH3]);
			}
			if (sums[SPECIAL] > 0)
			{
				WHUD.instance.IncreseScoreSpecial(sums[SPECIAL], positionSums[SPECIAL] / sums[SPECIAL]);
			}
			if (sums[BOOSTER] > 0)
			{
				WHUD.instance.IncreseScoreBooster(sums[BOOSTER], positionSums[BOOSTER] / sums[BOOSTER]);
			}
		}

		if (specialBehaviourType != WBallType.any)
		{
			HandleSpecialBehaviour(specialBehaviourType);
		}
		specialBehaviourType = WBallType.any;
		sum = 0;
		positionOfScore = Vector3.zero;
		RestartSums();
	}

	public static void  HandleSpecialBehaviour(WBallType specialBehaviourType)
	{
		// Nothing happens while another power-up runs, in speed-up mode, or for type values below
		// 20.
		if (WMain.powerUpActive != WMain.PowerUpType.NO) return;
		if ((int)specialBehaviourType < 20)	return;
		if (WMain.Instance.IsInSpeedUpMode)	return;

		// The type value picks the behaviour: 101–120 reverse, 121–140 slow, 141–160 stop, and
		// 181–199 add time in timed levels. rewind_ball is tested only after these ranges, and any
		// other type is logged.
		if ((int)specialBehaviourType > 100 && (int)specialBehaviourType <= 120)
		{

			//********************** REVERSE ********************************************************
			WSingletoneAudioController.Instance.PlaySound("powerUp_reverse");
			foreach (WLevelPath levelPath in WMain.Instance.levelPaths)
			{
				if (levelPath.chainOfAllBalls.Count() > 0)
				{
					// Reverse stops the first chain and sends the last chain backward, unless it
					// is already moving back from a combo.
					levelPath.chainOfAllBalls.First.Value.SetStop();
					if (levelPath.chainOfAllBalls.Last.Value.causeOfMovement != WChain.CauseOfMovement.COMBOBACKWARD)
					{
						levelPath.chainOfAllBalls.Last.Value.SetSetSpeedBackward(WMain.BackwardSpeed);
					}
				}
			}
			FixPowerUpActivation(WMain.PowerUpType.REVERSE);

		}
		else if ((int)specialBehaviourType > 120 && (int)specialBehaviourType <= 140)
		{

			//********************* SLOW ********************************************************
			WSingletoneAudioController.Instance.PlaySound("powerUp_slowDown");
			foreach (WLevelPath levelPath in WMain.Instance.levelPaths)
			{
				if (levelPath.chainOfAllBalls.Count() > 0)
				{
					levelPath.chainOfAllBalls.First.Value.SetSetSpeedSlow();
				}
			}
			FixPowerUpActivation(WMain.PowerUpType.SLOW);

		}
		else if ((int)specialBehaviourType > 140 && (int)specialBehaviourType <= 160)
		{
			//********************** STOP ********************************************************
			WSingletoneAudioController.Instance.PlaySound("powerUp_stop");
			foreach (WLevelPath levelPath in WMain.Instance.levelPaths)
			{
				if (levelPath.chainOfAllBalls.Count() > 0)
				{
					levelPath.chainOfAllBalls.First.Value.SetStop();
				}
			}
			FixPowerUpActivation(WMain.PowerUpType.STOP);
		}
		else if ((int)specialBehaviourType > 180 && (int)specialBehaviourType < 200)
		{
			LevelType type = WMetaData.GetCurrentLevelType();
			if (type == LevelType.TIMED)
			{
				WHUD.instance.tempTimeInLevel += WGameSettings.PowerUpPlus5Time;
			}

		}
		else if (specialBehaviourType == WBallType.rewind_ball)
		{
			// Rewind works like reverse but at RewindSpeed. It also counts the rewind and clears
			// the power-up, speed-up, pause and popup flags, with no power-up timer.
			WMain.GF = WMain.GameFlow.BACKWARD;
			foreach (WLevelPath levelPath in WMain.Instance.levelPaths)
			{
				if (levelPath.chainOfAllBalls.Count() > 0)
				{
					levelPath.chainOfAllBalls.First.Value.SetStop();
					if (levelPath.chainOfAllBalls.Last.Value.causeOfMovement != WChain.CauseOfMovement.COMBOBACKWARD)
					{
						levelPath.chainOfAllBalls.Last.Value.SetSetSpeedBackward(WMain.RewindSpeed);
					}
				}
			}
			WMain.rewindActive = true;
			WMain.Instance.rewindCounter++;
			WEndLevel.Initialize();
			WMain.powerUpActive = WMain.PowerUpType.NO;
			WMain.Instance.IsInSpeedUpMode = false;
			WMain.PopupTimeIsUpShown = false;
			WHUD.isBoosterUnlockedTutorialActive = false;
			WMain.isGamePaused = false;
		}
		else
		{
			WDebug.Log("ERROR: special behaviour not implemented: " + specialBehaviourType.ToString() );
		}

	}

	static void FixPowerUpActivation(WMain.PowerUpType powerUpType)
	{
		// The duration is the timer's TimeNoBoosterBlocking plus the power-up's own setting: a
		// reading of 40 with powerUpStop at 5 gives 45.
		WMain.powerUpActive = powerUpType;
		WMain.Instance.powerUpTimeLeft = WMain.Instance.TimerInstance.TimeNoBoosterBlocking;
		switch (powerUpType)
		{
		case WMain.PowerUpType.REVERSE:
			WMain.Instance.powerUpTimeLeft += WGameSettings.powerUpReverse;
			break;
		case WMain.PowerUpType.STOP:
			WMain.Instance.powerUpTimeLeft += WGameSettings.powerUpStop;
			break;
		case WMain.PowerUpType.SLOW:
			WMain.Instance.powerUpTimeLeft += WGameSettings.powerUpSlow;
			break;
		}
		WMain.SetGameFlowByPowerUpActive();
	}


}
