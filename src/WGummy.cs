using System;
using UnityEngine;

public class WGummy
{
    private static System.Random randomGenerator = new System.Random();

    public static bool AddGummySprite(WBall ball)
    {
        float gummyPercents = WMain.Instance.currentLevel.gummyAverageShow;

        if (gummyPercents == 0)
        {
            return false;
        }

        // The flag is cleared first, so a ball reused from the pool keeps no old gummy state.
        ball.gummy = false;

        // Next(0,100) gives 0 to 99, so a draw below the percentage makes the ball gummy; 100 or
        // more always does.
        if (randomGenerator.Next(0, 100) >= gummyPercents)
        {
            return false;
        }

        ball.gummy = true;
        ball.SetGummySprite();
        return true;
    }
}
