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

        // Next(0,100) gives 0 to 99 and the test is strict, so 100 or more always makes the ball
        // gummy.
        if (randomGenerator.Next(0, 100) > gummyPercents)
        {
            return false;
        }

        ball.gummy = true;
        ball.SetGummySprite();
        return true;
    }
}
