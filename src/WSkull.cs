/*
 * Turns balls into skulls and destroys skulls next to the point where two chains meet.
 * AddSkullSprite converts by type or by a percent roll against skullAverageShow, and
 * SetSkullComponents hides the ball's own textures behind a spawned SkullBall copy. CheckSkull
 * acts only while ShotHappend is set, tests at most two balls, and on success reports to
 * WRechainer, spawns an explosion per skull and clears ShotHappend.
 */
using UnityEngine;
using System.Collections.Generic;

public class WSkull : MonoBehaviour {
	private static float nextTime = 0.0f;

	/// <summary>
	/// Public flag that CheckSkull requires; cleared after a successful check, so each skull blast
	/// needs it set again.
	/// </summary>
	public static bool ShotHappend = false;

	private static System.Random randomGenerator = new System.Random();

	public static bool AddSkullSprite (WBall ball) {
		if (WMain.Instance.currentLevel.skullAverageShow == 0) {
			return false;
		}

		if (ball.IsSpecialEffectAttached) {
			return false;
		}

		if (ball.Type == WBallType.skull_ball) {
			SetSkullComponents (ball);
			return true;
		} else {
			if (WLevelPath.createdBallIsPredefined) {
				return false;
			}

			// skullAverageShow works as a percent chance per ball, e.g. 3 gives about 3 in 100;
			// predefined balls and WLevelPath.hasReversedBalls block it.
			if (randomGenerator.GetRandomNumber (0.0f, 100.0f) < WMain.Instance.currentLevel.skullAverageShow && !WLevelPath.hasReversedBalls) {
				SetSkullComponents (ball);
				return true;
			}
		}
		return false;
	}

	private static void SetSkullComponents (WBall ball) {
		ball.IsSpecialEffectAttached = true;

		ball.Type = WBallType.skull_ball;
		string ballTextureName = WTextureResources.GetBallNameFromIndex ((int)ball.Type);
		// Textures are assigned first and the renderers hidden after, so the ball keeps skull
		// textures while only the spawned SkullBall copy is visible.
		ball.ballRollTexture.GetComponent<Renderer>().material.mainTexture = WTextureResources.instance.GetTextureByBallType(ballTextureName);
		ball.ballRollTexture.GetComponent<Renderer>().material.SetTexture("_Mask", WTextureResources.instance.GetMaskTextureByBallType(ball.Type));
		ball.ballShadowTexture.GetComponent<SpriteRenderer>().sprite = WTextureResources.instance.ballShadowOverOld;
		ball.ballRollTexture.GetComponent<Renderer>().material.SetTexture("_Shadow", WTextureResources.instance.GetShadowBall(ball.Type).texture);

		ball.ballRollTexture.gameObject.SetActive (false);
		ball.ballRollTexture.GetComponent<Renderer> ().material.SetFloat ("_ShadowActive", 0.0f);
		ball.ballShadowTexture.gameObject.SetActive (false);
		// Parented to the ball at zero offset so it moves with it.
		GameObject skull = GameObject.Instantiate (WTextureResources.instance.SkullBall, ball.transform);
		skull.transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	private static void SetNextCreationTime () {
		nextTime = WMain.Instance.TimerInstance.TimeFORWARD + randomGenerator.GetRandomNumber (1.0f, 2 * WMain.Instance.currentLevel.skullAverageShow + 1.0f);
	}


    public static bool CheckSkull(LinkedListNode<WChain> chain, bool addingAfter)
    {
        if (WMain.Instance.currentLevel.skullAverageShow == 0)
        {
            return false;
        }

        if (!ShotHappend) {
            return false;
        }

        List<WBall> destroyedSkulls = new List<WBall> ();
        int destroyedBalls = 0;
        Vector3 destroyedBallsAvaragePosition =	new Vector3 ();

        // Needs chain.Next to exist in both branches. With addingAfter the candidates are this
        // chain's last ball and the next chain's second ball when it has more than one.
        if (addingAfter) {

            if (chain.Value.Last.Value.Type == WBallType.skull_ball) {
                // Match3DestroyBall is called with no delay; only balls it reports destroyed are
                // counted and get an explosion.
                if (chain.Value.Last.Value.Match3DestroyBall (false, 0.0f)) {
                    destroyedSkulls.Add (chain.Value.Last.Value);
                    destroyedBalls++;
                    destroyedBallsAvaragePosition += chain.Value.Last.Value.transform.position;
                }

            }

            if (chain.Next.Value.Count () > 1) {
                if (chain.Next.Value.First.Next.Value.Type == WBallType.skull_ball && chain.Next.Value.First.Next.Value.Match3DestroyBall (false, 0.0f)) {
                    destroyedSkulls.Add (chain.Next.Value.First.Next.Value);
                    destroyedBalls++;
                    destroyedBallsAvaragePosition += chain.Next.Value.First.Next.Value.transform.position;
                }
            }



        } else {

            // Otherwise the candidates are the next chain's first ball and this chain's
            // second-to-last ball.
            if (chain.Next.Value.First.Value.Type == WBallType.skull_ball) {
                if (chain.Next.Value.First.Value.Match3DestroyBall (false, 0.0f)) {
                    destroyedSkulls.Add (chain.Next.Value.First.Value);
                    destroyedBalls++;
                    destroyedBallsAvaragePosition += chain.Next.Value.First.Value.transform.position;
                }
            }

            if (chain.Value.Count () > 1) {
                if (chain.Value.Last.Previous.Value.Type == WBallType.skull_ball && chain.Value.Last.Previous.Value.Match3DestroyBall (false, 0.0f)) {
                    destroyedSkulls.Add (chain.Value.Last.Previous.Value);
                    destroyedBalls++;
                    destroyedBallsAvaragePosition += chain.Value.Last.Previous.Value.transform.position;
                }
            }
        }


        // One skull destroyed at each candidate gives destroyedBalls 2 and two explosions, and
        // ShotHappend goes false so further calls return false until it is set again.
        if (destroyedBalls > 0) {
            WRechainer.SomethingDestroyed (0, destroyedBalls, 0, destroyedBallsAvaragePosition);
            foreach (WBall ball in destroyedSkulls) {
                InstantiateFX (ball);
            }

            ShotHappend = false;
            return true;
        }
        else
        {
            return false;
        }

    }

	/// <summary>
	/// Rotates the effect 90 degrees about z in portrait and not at all otherwise, then places it
	/// on the ball.
	/// </summary>
	public static void InstantiateFX (WBall ball)
	{

		GameObject explosion = GameObject.Instantiate (WTextureResources.instance.ScullExplodeFX);
		if (WSceneController.Instance.GetState () == WSceneController.ScreenOrientationState.PORTRAIT) {
			explosion.transform.localEulerAngles = new Vector3 (0.0f, 0.0f, 90.0f);
		} else {
			explosion.transform.localEulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
		}
		explosion.transform.position = ball.transform.position;
		Debug.Log ("Scull DESTROYED");
	}

	public static void ResetTimer() {
		nextTime = 0f;
	}
}
