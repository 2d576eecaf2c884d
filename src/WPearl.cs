/*
 * Turns balls into pearls and recolours pearls after matches. Pearls are added by type or by a
 * percent roll against pearlAverageShow. SuperDestroy remembers a destroyed ball's type and gives
 * it to the pearls ending a chain; SuperDontDestroy keeps giving that type to later pearls until a
 * non-pearl ball clears it, and SuperInit clears it outright.
 */
using UnityEngine;
using System.Collections.Generic;

public class WPearl : MonoBehaviour {
	private static float nextTime = 0.0f;

	private static System.Random randomGenerator = new System.Random();

	/// <summary>
	/// Type shared by the Super methods; any means no type is pending.
	/// </summary>
	static private WBallType destroyedBeforeType = WBallType.any;

	public static bool AddPearlSprite (WBall ball) {
		if (WMain.Instance.currentLevel.pearlAverageShow == 0) {
			return false;
		}

		if (ball.IsSpecialEffectAttached) {
			return false;
		}

		if (ball.Type == WBallType.pearl_ball) {
			SetPearlComponents (ball);
			return true;
		} else {
			if (WLevelPath.createdBallIsPredefined) {
				return false;
			}

			// pearlAverageShow is a percent chance, e.g. 10 gives about one ball in ten; none
			// while WLevelPath.hasReversedBalls is set.
			if (randomGenerator.GetRandomNumber (0.0f, 100.0f) < WMain.Instance.currentLevel.pearlAverageShow && !WLevelPath.hasReversedBalls) {
				SetPearlComponents (ball);
				return true;
			}
		}
		return false;
	}

	private static void SetPearlComponents (WBall ball) {
		ball.IsSpecialEffectAttached = true;

		SetBallType (ball, WBallType.pearl_ball);
	}

	private static void SetNextCreationTime () {
		nextTime = WMain.Instance.TimerInstance.TimeFORWARD + randomGenerator.GetRandomNumber (1.0f, 2 * WMain.Instance.currentLevel.pearlAverageShow + 1.0f);
	}

	public static void SuperInit(){
		destroyedBeforeType = WBallType.any;
	}

	public static void SuperDestroy(WBall ball, WChain chain){
	    if (WMain.Instance.currentLevel.pearlAverageShow == 0)
	    {
	        return;
	    }

        // Types whose value is above 600, other than the pearl, clear the remembered type and end
        // here.
        if ((int)ball.Type > 600 && ball.Type != WBallType.pearl_ball) {
            SuperInit();
            return;
        }

		destroyedBeforeType = ball.Type;

		if (chain != null && chain.Count () > 0) {
			// Walks back from the chain's last ball: each trailing pearl takes the destroyed type
			// after UnspecialType, so R G P P after a blue match becomes R G B B.
			for (LinkedListNode<WBall> t = chain.Last; t != null && t.Value != null; t = t.Previous) {
				if (t.Value.Type == WBallType.pearl_ball) {
					SetBallType (t.Value, destroyedBeforeType);
				} else {
					break;
				}
			}
		}

	}

	public static void SuperDontDestroy(WBall ball){
		if (WMain.Instance.currentLevel.pearlAverageShow == 0)
		{
			return;
		}

        if ((int)ball.Type > 600 && ball.Type != WBallType.pearl_ball) {
            SuperInit();
            return;
        }

		if (destroyedBeforeType != WBallType.any && ball.Type == WBallType.pearl_ball) {
			
			SetBallType (ball, destroyedBeforeType);
		} else {
			destroyedBeforeType = WBallType.any;
		}

	}

	private static void SetBallType(WBall ball, WBallType bt) {

		// The type is set first because every texture lookup below reads ball.Type; a non-pearl
		// target also counts one destroyed pearl in stats and spawns a colour fill at local z -2
		// whose grandchild sprite takes the new type's colour.
		ball.Type = WBall.UnspecialType (bt);

		string ballTextureName = WTextureResources.GetBallNameFromIndex ((int)ball.Type);
		if (bt != WBallType.pearl_ball) {
			WMain.Instance.stats.AddDestroyedBall (WBallType.pearl_ball);

			GameObject fill = GameObject.Instantiate (WTextureResources.instance.pearlBallColorFillFX, ball.transform);
			fill.transform.localPosition = new Vector3(0f, 0f, -2f);
			fill.transform.GetChild (0).transform.GetChild (0).gameObject.GetComponent<SpriteRenderer> ().color = WTextureResources.instance.GetColorByBallType(bt);

		}
		ball.ballRollTexture.GetComponent<Renderer>().material.mainTexture = WTextureResources.instance.GetTextureByBallType(ballTextureName);
		ball.ballRollTexture.GetComponent<Renderer>().material.SetTexture("_Mask", WTextureResources.instance.GetMaskTextureByBallType(ball.Type));
		ball.ballShadowTexture.GetComponent<SpriteRenderer>().sprite = WTextureResources.instance.GetShadowBall(ball.Type);
		ball.ballRollTexture.GetComponent<Renderer>().material.SetTexture("_Shadow", WTextureResources.instance.GetShadowBall(ball.Type).texture);

	}

	public static void ResetTimer() {
		nextTime = 0f;
	}
}
