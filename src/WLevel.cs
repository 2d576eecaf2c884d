/*
 * Holds one level's settings as public fields that Json.NET fills from a text asset under
 * Resources. LoadLevel builds the resource path from a fixed prefix plus the index and
 * deserializes the whole object. FixSpeedUpParams then replaces speed-up percentages left at zero,
 * which LoadLevel does not do itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class WLevel {

    /// <summary>
    /// The index is appended with no separator or extension, so index 3 loads
    /// "Game/LevelsJSON/level3".
    /// </summary>
    public const string levelsJSONpath = "Game/LevelsJSON/level";
    public int levelIndex;
    public int pathIndex;
    public int backgroundIndex;
    public int addonIndex;
    public int numberOfBallOnStartInit;
    public int numberOfBalls;
    public int timeForInsertingBalls;
    public int speedOfBallShot;
    public int numberOfMoves;
    public WBallType[] typeOfballs;
    public int[] randomesFactorForBallsInPath;
    public Dictionary<string, float[]> powerUpArray;
    public float timeToCompleteLevel;
    public float chakraSpeedIncrease;
    public int speedOfBallInPath;

    public float[] freezeAveragePercents;

    public int dragonflyToCollect;

    public float dragonflyAverageShow;
    public float fireflyAverageShow;
    public float mineAverageShow;
    public float skullAverageShow;
    public float gummyAverageShow;
    public float pearlAverageShow;

    public float[] flowerAppearanceTimeInLevel;

    public int desmondJumpTime;
    public int[] desmondHealth;
    public bool[] desmondPositionUsed;

    public bool desmondJumpOnEveryHit;


    public float percentageForStartingSpeedUp;
    public float percentageForEndingSpeedUp;

    public float SnowBallHoleAverage;
    public int SnowBallHoleLevel;
    public float GummyHoleAverage;

    public WLevel()
    {

    }

    public static WLevel LoadLevel(int levelIndex)
    {
        WLevel level = new WLevel();

        WDebug.Log("level = " + levelsJSONpath + levelIndex);

        // If no asset exists at the path, Load returns null and the next line throws a
        // NullReferenceException.
        UnityEngine.TextAsset levelJSON = Resources.Load<UnityEngine.TextAsset>(levelsJSONpath + levelIndex);
        // Fields missing from the JSON keep their defaults (0, null or false).
        level = JsonConvert.DeserializeObject<WLevel>(levelJSON.ToString());


        return level;
       
    }


    /// <summary>
    /// A level that leaves either speed-up percentage unset deserializes it as 0; each such value
    /// becomes the default of 15 from WGameSettings.
    /// </summary>
    public static void FixSpeedUpParams(WLevel currentLevel)
    {
        // A level whose JSON sets 0 is treated the same as one that leaves the field out, so
        // neither can keep a speed-up of zero.
        if (currentLevel.percentageForStartingSpeedUp == 0)
        {
            currentLevel.percentageForStartingSpeedUp = WGameSettings.percentageForStartingSpeedUp;
        }
        if (currentLevel.percentageForEndingSpeedUp == 0)
        {
            currentLevel.percentageForEndingSpeedUp = WGameSettings.percentageForEndingSpeedUp;
        }
    }
}
