/*
 * Turns balls into mines and resolves their blasts along chains of balls. AddMineSprite converts a
 * ball that already has the mine type or wins a percent roll against mineAverageShow. Explode
 * handles a hit mine and CheckMine a mine at the ends where a chain node meets its next node; both
 * walk outward through runs of mines with a 0.2 second destroy delay and report the count and
 * summed positions to WRechainer.
 */
using UnityEngine;
using System.Collections.Generic;

public class WMine : MonoBehaviour {
	private static float nextTime = 0.0f;

	private static System.Random randomGenerator = new System.Random();

	const float delayTime = 0.2f;

	float accumulator;
	float waitTime = 0.05f;

	void Update () {
		if (WMain.isGamePaused)
			return;

		accumulator += Time.fixedDeltaTime;
		if (accumulator < waitTime) {
			return;
		}

		waitTime = randomGenerator.GetRandomNumber (0.01f, 0.05f);
		accumulator = 0.0f;

	}

	public static bool AddMineSprite (WBall ball) {
		if (WMain.Instance.currentLevel.mineAverageShow == 0) {
			return false;
		}

		if (ball.IsSpecialEffectAttached) {
			return false;
		}

		if (ball.Type == WBallType.mine_ball) {
			SetMineComponents (ball);
			return true;
		} else {
			if (WLevelPath.createdBallIsPredefined) {
				return false;
			}

			// mineAverageShow acts as a percent chance: at 5, a roll below 5 on 0 to 100 converts
			// about one ball in twenty; never while WLevelPath.hasReversedBalls is set.
			if (randomGenerator.GetRandomNumber (0.0f, 100.0f) < WMain.Instance.currentLevel.mineAverageShow && !WLevelPath.hasReversedBalls) {
				SetMineComponents (ball);
				return true;
			}
		}
		return false;
	}

	private static void SetMineComponents (WBall ball) {
		// Hides the rolling and shadow textures and turns off the shader shadow, so only the
		// sprites under mineSpritesRoot are seen.
		ball.IsSpecialEffectAttached = true;

		ball.Type = WBallType.mine_ball;
		string ballTextureName = WTextureResources.GetBallNameFromIndex ((int)ball.Type);
		ball.ballRollTexture.gameObject.SetActive (false);
		ball.ballShadowTexture.gameObject.SetActive (false);
		ball.ballRollTexture.GetComponent<Renderer> ().material.SetFloat ("_ShadowActive", 0.0f);
		ball.mineSpritesRoot.SetActive (true);
	}


	private static void SetNextCreationTime () {
		nextTime = WMain.Instance.TimerInstance.TimeFORWARD + randomGenerator.GetRandomNumber (1.0f, 2 * WMain.Instance.currentLevel.mineAverageShow + 1.0f);
	}

	public static void Explode (WBall shooterBall, LinkedListNode<WBall> collidedBallsNode) {
		int destroyedBalls = 0;
		Vector3 destroyedBallsAvaragePosition =	new Vector3 ();

		// A special shooter ball is left alone; a plain one is spent in the blast, returned to the
		// shooter pool and counted as one destroyed ball.
		if (!WBall.IsSpecial (shooterBall)) {

			WTextureResources.instance.InstantiateExplosion (shooterBall.transform.position, shooterBall.Type);
			destroyedBallsAvaragePosition += shooterBall.transform.position;

			WBallPool.InstanceShooter.Add (shooterBall);

			WMain.Instance.shooterFlyingBall = null;

			destroyedBalls++;
		}



		// The hit mine is flagged and gets its effect but is not added to destroyedBalls.
		collidedBallsNode.Value.IsForDestroying = true;
		DoMineExplosion (collidedBallsNode.Value.transform);

		List<WBall> ballsForTesting = new List<WBall> ();
		// Each mine met is destroyed and explodes, carrying the blast on; the first other ball is
		// destroyed if it can be and ends the walk, and a non-destroyable non-mine stops it
		// untouched. For B M hit M C D, backward takes M then B, forward takes M then C, and D
		// survives.
		for (LinkedListNode<WBall> t = collidedBallsNode.Previous; t != null && t.Value != null; t = t.Previous) {

			ballsForTesting.Add (t.Value);

			if (!t.Value.IsDestroyable () && t.Value.Type != WBallType.mine_ball) {
				break;
			} else {
				if (t.Value.Match3DestroyBall (true, delayTime)) {
					destroyedBalls++;
					destroyedBallsAvaragePosition += t.Value.transform.position;
				}
					
				if (t.Value.Type == WBallType.mine_ball) {
					DoMineExplosion (t.Value.transform);
				} else {
					break;
				}

			}
		}

		// Same rule forward through Next.
		for (LinkedListNode<WBall> t = collidedBallsNode.Next; t != null && t.Value != null; t = t.Next) {
			ballsForTesting.Add (t.Value);

			if (!t.Value.IsDestroyable () && t.Value.Type != WBallType.mine_ball) {
				break;
			} else {
				if (t.Value.Match3DestroyBall (true, delayTime)) {
					destroyedBalls++;
					destroyedBallsAvaragePosition += t.Value.transform.position;
				}

				if (t.Value.Type == WBallType.mine_ball) {
					DoMineExplosion (t.Value.transform);
				} else {
					break;
				}
			}
		}

		WRechainer.SomethingDestroyed (0, destroyedBalls, 0, destroyedBallsAvaragePosition);

	}

	/// <summary>
	/// Called by WMineBallFX.ExecuteDestruction; reports a destruction with all counts zero.
	/// </summary>
	public static void DestructionExecution(){
		WRechainer.SomethingDestroyed (0, 0, 0, new Vector3());
	}

	public static void DoMineExplosion (Transform ballTransform) {
		GameObject explosion = GameObject.Instantiate(WTextureResources.instance.mineExplodeFX);
		explosion.transform.position = ballTransform.position;
		explosion.transform.rotation = ballTransform.rotation;
	}

	public static void ResetTimer() {
		nextTime = 0f;
	}
    public static bool CheckMine(LinkedListNode<WChain> chain, bool addingAfter)
    {
        if (WMain.Instance.currentLevel.mineAverageShow == 0)
        {
          return false;
        }

	    int destroyedBalls = 0;
	    Vector3 destroyedBallsAvaragePosition =	new Vector3 ();

	    // Needs chain.Next to exist. The blast starts only when the next chain has at least two
	    // balls and its second is a mine; its first ball is destroyed after the delay and the walk
	    // starts at that mine, so X M M Y Z counts X, both mines and Y if destroyed, and never
	    // reaches Z.
	    if (addingAfter) {
			WDebug.Log ("adding after");
			if (chain.Next.Value.Count () >= 2 && chain.Next.Value.First.Next.Value.Type	== WBallType.mine_ball) {
				WDebug.Log ("condition true");
				chain.Next.Value.First.Value.DestroyAfterTime (delayTime);
				destroyedBalls++;
				destroyedBallsAvaragePosition += chain.Next.Value.First.Value.transform.position;

				for (LinkedListNode<WBall> t = chain.Next.Value.First.Next; t != null && t.Value != null; t = t.Next) {
					if (!t.Value.IsDestroyable ()) {
						break;
					} else {
						if (t.Value.Type == WBallType.mine_ball) {
							// Mines are flagged first so they count without calling
							// Match3DestroyBall; unlike Explode, a non-destroyable mine here stops
							// the walk.
							t.Value.IsForDestroying = true;
						}
						if (t.Value.IsForDestroying || t.Value.Match3DestroyBall (true, delayTime)) {
							destroyedBalls++;
							destroyedBallsAvaragePosition += t.Value.transform.position;
						}

						if (t.Value.Type == WBallType.mine_ball) {
			                DoMineExplosion(t.Value.transform);
						} else {
							break;
						}
					}
				}

			}

		} else {
			WDebug.Log ("adding before");
			// Mirror image on this chain's own end: at least two balls with a mine second from
			// last, the last ball destroyed, then a walk back through Previous.
			if (chain.Value.Count () >= 2 && chain.Value.Last.Previous.Value.Type == WBallType.mine_ball) {
				WDebug.Log ("condition true");
				chain.Value.Last.Value.DestroyAfterTime (delayTime);
				destroyedBalls++;
				destroyedBallsAvaragePosition += chain.Value.Last.Value.transform.position;
				for (LinkedListNode<WBall> t = chain.Value.Last.Previous; t != null && t.Value != null; t = t.Previous) {
					if (!t.Value.IsDestroyable ()) {
						break;
					} else {
						if (t.Value.Type == WBallType.mine_ball) {
							t.Value.IsForDestroying = true;
						}
						if (t.Value.IsForDestroying || t.Value.Match3DestroyBall (true, delayTime)) {
							destroyedBalls++;
							destroyedBallsAvaragePosition += t.Value.transform.position;
						}

						if (t.Value.Type == WBallType.mine_ball) {
			                DoMineExplosion(t.Value.transform);
						} else {
							break;
						}
					}
				}
			}
		}


		// As in Explode, the position passed is the sum of the positions; the receiver divides by the count.
		if (destroyedBalls > 0) {
			WRechainer.SomethingDestroyed (0, destroyedBalls, 0, destroyedBallsAvaragePosition);
			return true;
		} else {
			return false;
		}

    }

}
