/*
 * Decides which newly created balls become dragonfly balls and fits them with the dragonfly
 * add-on. AddDragonifySprite applies the level's rules, SetDrafonFlyComponents swaps the ball's
 * textures and attaches a WDragonFlyBall, and DestroyingBall counts a collected dragonfly and
 * returns the ball to the path pool.
 */
using System;

using UnityEngine;

public class WDragonfly : MonoBehaviour
{
    public static System.Random randomGenerator = new System.Random();
    public static WBall ballToDestroy = null;
    private static int dragonflyAddedToScene = 0;

    private static float nextTime = 0;
    private static int numberBallsBeforeDragonfly = 10;

    /// <summary>
    /// Checks run in this order. A zero average disables dragonflies. A ball with any effect is
    /// skipped. A ball already typed as dragonfly is fitted without a draw. Predefined balls and
    /// the first 10 created balls are skipped. Otherwise the ball qualifies while fewer than
    /// dragonflyToCollect have entered, a draw between 0 and 100 falls below dragonflyAverageShow,
    /// and no reversed balls exist.
    /// </summary>
    public static bool AddDragonifySprite(WBall ball)
    {
        if (WMain.Instance.currentLevel.dragonflyAverageShow == 0)
            return false;

        if (ball.IsSpecialEffectAttached)
            return false;

        if (ball.Type == WBallType.ball_dragonFly)
        {
            SetDrafonFlyComponents(ball);
            return true;
        }

        if (WLevelPath.createdBallIsPredefined) return false;

        if (WMain.Instance.ballsCreated <= numberBallsBeforeDragonfly)
            return false;

        if (WMain.Instance.dragonflyEntered < WMain.Instance.currentLevel.dragonflyToCollect &&
            (randomGenerator.GetRandomNumber(0f, 100f) < WMain.Instance.currentLevel.dragonflyAverageShow) && !WLevelPath.hasReversedBalls)
        {
            SetDrafonFlyComponents(ball);
            return true;
        }

        return false;
    }

    private static void SetDrafonFlyComponents(WBall ball)
    {
        ball.IsSpecialEffectAttached = true;
        ball.Type = WBallType.ball_dragonFly;
        // The count rises for every dragonfly fitted here, including balls that arrived already
        // typed as dragonfly.
        WMain.Instance.dragonflyEntered++;
        string ballName = WTextureResources.GetBallNameFromIndex((int)ball.Type);
        ball.ballRollTexture.GetComponent<Renderer>().material.mainTexture = WTextureResources.instance.GetTextureByBallType(ballName);
        ball.ballRollTexture.GetComponent<Renderer>().material.SetTexture("_Mask", WTextureResources.instance.GetMaskTextureByBallType(ball.Type));
        ball.ballShadowTexture.GetComponent<SpriteRenderer>().sprite = WTextureResources.instance.GetShadowBall(ball.Type);
        // The normal roll and shadow graphics are hidden; the instantiated add-on draws the ball
        // instead.
        ball.ballRollTexture.gameObject.SetActive(false);
        ball.ballShadowTexture.gameObject.SetActive(false);

        GameObject dragonfly = MonoBehaviour.Instantiate(WTextureResources.instance.dragonFlyBallAddon);
        dragonfly.transform.SetParent(ball.gameObject.transform);
        dragonfly.transform.localScale = new Vector3(0.47f, 0.47f, 0.5f);
        dragonfly.transform.localPosition = new Vector3(0, 0, 0);
        WDragonFlyBall dragonFlyBall = dragonfly.GetComponent<WDragonFlyBall>();
        dragonFlyBall.InitObject(ball);

        // The dragonfly that brings the count up to the level's quota shows the last-one mark.
        if (WMain.Instance.dragonflyEntered == WMain.Instance.currentLevel.dragonflyToCollect)
        {
            WDebug.Log("JA sam posledjni moljac!!!");
            dragonFlyBall.lastOneMark.SetActive(true);
        }
        return;
    }

    public static void SetNextCreationTime()
    {
        // The next time is the forward timer plus a draw between 1 and 2 × average + 1; with an
        // average of 5 that is between 1 and 11 ahead.
        nextTime = WMain.Instance.TimerInstance.TimeFORWARD + randomGenerator.GetRandomNumber(1, 2 * WMain.Instance.currentLevel.dragonflyAverageShow + 1);
    }

    public static void DestroyingBall(WBall ball)
    {
        // The remaining count never goes below zero, and the ball is pooled either way.
        if (WMain.Instance.dragonFlyLeftToCollect > 0)
        {
            WMain.Instance.dragonFlyLeftToCollect--;
            WDebug.Log("WDragonfly: DestroyingBall");
        }

        WBallPool.InstancePath.Add(ball);
    }

    public static void ResetTimer()
    {
        nextTime = 0;
    }
}
