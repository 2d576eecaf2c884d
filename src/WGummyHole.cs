/*
 * Fires gummy projectiles from the path's end hole at random moments and raises, lowers or hides
 * the hole graphic by how close the balls are to the end of the parent path. WPathHole enables it
 * only when the level has a non-zero GummyHoleAverage and no snow hole.
 */
using UnityEngine;

using System;


public class WGummyHole : MonoBehaviour
{
    public GameObject gummyHole;
    public GameObject gummyHoleUp;
    static System.Random randomGenerator = new System.Random();
    float GummyHoleAverage;
    float nextTime;

    // Use this for initialization
    void Start()
    {
        gummyHoleUp.SetActive(true);
        GummyHoleAverage = WMain.Instance.currentLevel.GummyHoleAverage;
        // The next shot comes between 0 and twice the level's average from now, drawn from the
        // shared static generator.
        nextTime = WMain.Instance.TimerInstance.Time + WRandomExtensions.GetRandomNumber(randomGenerator, 0, GummyHoleAverage * 2);
      
    }



    void FixedUpdate()
    {
        if (nextTime < WMain.Instance.TimerInstance.Time)
        {
            int pathIndex = UnityEngine.Random.Range(0, WMain.Instance.levelPaths.Length);
            if (WMain.Instance.levelPaths[pathIndex].chainOfAllBalls.Count() != 0)
            {

                WBall ball = WMain.Instance.levelPaths[pathIndex].chainOfAllBalls.GetRandomNonspecialBall();
                if (ball == null)
                {
                    // Returning here leaves nextTime in the past, so another target is sought on
                    // the next tick, and the hole graphic is not updated on this tick.
                    return;
                }
                GameObject flyingGummy = Instantiate(WTextureResources.instance.flyingGummy);
                flyingGummy.transform.position = this.transform.position;
                flyingGummy.GetComponent<WFlyingGummy>().FlyToBall = ball;
            }

            // Also rescheduled when the chosen path was empty, so that shot is skipped.
            nextTime = WMain.Instance.TimerInstance.Time + WRandomExtensions.GetRandomNumber(randomGenerator, 0, GummyHoleAverage * 2);

        }

        WLevelPath lp = this.gameObject.transform.parent.GetComponent<WLevelPath>();

        int lastBallPosition = lp.GetPositionOfLastBallInPath();


        // Thresholds are fractions of the path's coordinate count; e.g. with 1000 points a last
        // ball at 850 shows the hole at height 0.03 and one at 950 at -0.06. An empty path gives
        // position 0, which hides it.
        if (lastBallPosition < 0.8f * lp.pathCordinatesArray.Length)
        {
            gummyHole.SetActive(false);
        }
        else if (lastBallPosition < 0.9f * lp.pathCordinatesArray.Length)
        {
            Vector3 transform_position = gummyHole.transform.localPosition;
            gummyHole.transform.localPosition = new Vector3(transform_position.x, 0.03f, transform_position.z);
            gummyHole.SetActive(true);
        }
        else
        {
            Vector3 transform_pos = gummyHole.transform.localPosition;
            gummyHole.transform.localPosition = new Vector3(transform_pos.x, -0.06f, transform_pos.z);
            gummyHole.SetActive(true);
        }
    }
}
