/*
 * Launches snowball projectiles from the path hole at random intervals toward random non-special
 * balls on a random path, passing on the level's frozen amount. WPathHole enables it only when
 * both SnowBallHoleAverage and SnowBallHoleLevel are non-zero.
 */
using UnityEngine;


using System;

public class WSnowBallHole : MonoBehaviour
{

    public GameObject snowBallHoleUp;
    public GameObject snowBallHoleDown;
    static System.Random randomGenerator = new System.Random();
    float SnowBallHoleAverage;
    int SnowBallHoleLevel;
    float nextTime;

	// Use this for initialization
	void Start ()
    {
        snowBallHoleUp.SetActive(true);
        snowBallHoleDown.SetActive(true);
        SnowBallHoleAverage = WMain.Instance.currentLevel.SnowBallHoleAverage;
        SnowBallHoleLevel = WMain.Instance.currentLevel.SnowBallHoleLevel;
        // The first shot comes between 0 and twice the average after the level timer's current
        // time.
        nextTime = WMain.Instance.TimerInstance.Time + WRandomExtensions.GetRandomNumber(randomGenerator, 0, SnowBallHoleAverage * 2);
    }

    void Update()
    {
        if (nextTime < WMain.Instance.TimerInstance.Time)
        {
            int pathIndex = UnityEngine.Random.Range(0, WMain.Instance.levelPaths.Length);
            if (WMain.Instance.levelPaths[pathIndex].chainOfAllBalls.Count() != 0)
            {

                WBall ball = WMain.Instance.levelPaths[pathIndex].chainOfAllBalls.GetRandomNonspecialBall();
                if (ball == null) {
                    // No reschedule here: nextTime stays in the past, so the next frame picks
                    // again.
                    return;
                }

                GameObject flyingSnow = Instantiate(WTextureResources.instance.flyingSnow);
                flyingSnow.transform.position = this.transform.position;
                flyingSnow.GetComponent<WFlyingSnow>().levelToAdd = SnowBallHoleLevel;
                flyingSnow.GetComponent<WFlyingSnow>().FlyToBall = ball;
            }

            // Also reached when the chosen path was empty, which skips that shot.
            nextTime = WMain.Instance.TimerInstance.Time + WRandomExtensions.GetRandomNumber(randomGenerator, 0, SnowBallHoleAverage * 2);
        }
    }

    

   

}
