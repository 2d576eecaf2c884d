/*
 * Randomly gives new balls one of four freeze levels, taken from the level's percentages.
 * Initialize copies the percentages, and AddFrozenSprite draws a level for each ball.
 */
using System;

using UnityEngine;

public class WFrozen
{
    private static System.Random randomGenerator = new System.Random();
    private static float[] freezeAverage = null;
    private const int FROZEN_STEP_COUNT = 3;

    public static void Initialize()
    {
        freezeAverage = null;

        // Anything other than exactly four percentages disables freezing.
        if (WMain.Instance.currentLevel.freezeAveragePercents == null || WMain.Instance.currentLevel.freezeAveragePercents.Length != FROZEN_STEP_COUNT + 1)
            freezeAverage = null;
        else
        {
            freezeAverage = new float[FROZEN_STEP_COUNT + 1];
            for (int i = 0; i < FROZEN_STEP_COUNT + 1; ++i)
            {
                freezeAverage[i] = WMain.Instance.currentLevel.freezeAveragePercents[i];
            }
        }
    }

    public static bool AddFrozenSprite(WBall ball)
    {
        if (freezeAverage == null)
            return false;

        if ((int)ball.Type > 200) return false;

        // Each level draws only from what earlier levels left, so each entry acts as an overall
        // share. Example: [10, 20, 0, 0] gives level 1 a chance of 10 in 100, then level 2 a
        // chance of 20 in the remaining 90, which is 20 overall.
        float leftPercentToDraw = 100;
        for (int i = 0; i < FROZEN_STEP_COUNT + 1; ++i)
        {
            if (freezeAverage[i] < 0)
            {
                // Negative percentages are clamped to zero in the stored copy, so later calls see
                // 0.
                freezeAverage[i] = 0;
                continue;
            }

            if (freezeAverage[i] == 0)
                continue;

            float randPercents = randomGenerator.GetRandomNumber(0, leftPercentToDraw);
            leftPercentToDraw -= freezeAverage[i];
            if (randPercents < freezeAverage[i])
            {
                ball.frozen = i + 1;
                ball.SetFrozenSprite();
                return true;
            }
        }

        return false;
    }
}
