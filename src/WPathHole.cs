/*
 * Places the hole graphic at the end of its parent WLevelPath, switches on one optional hazard,
 * and once per second of unpaused fixed time shifts two child parts of the hole by how far the
 * last ball has advanced.
 */
using UnityEngine;

using System;


public class WPathHole : MonoBehaviour
{

   
    const float waitTime = 1.0f;
    float timeSinceLevelStarted = 0;
    float accumulator = 0.0f;
    WLevelPath myLevelPath;

    void Start()
    {
        myLevelPath = this.gameObject.transform.parent.GetComponent<WLevelPath>();
        SetHolePositionAndRotation();
        // A snow hole needs both snow settings non-zero and takes priority; the gummy hole is used
        // only otherwise, so at most one is enabled.
        if (WMain.Instance.currentLevel.SnowBallHoleAverage != 0 && WMain.Instance.currentLevel.SnowBallHoleLevel != 0)
        {
            gameObject.GetComponent<WSnowBallHole>().enabled = true;
        }
        else if (WMain.Instance.currentLevel.GummyHoleAverage != 0)
        {
            gameObject.GetComponent<WGummyHole>().enabled = true;
        }
    }

    void SetHolePositionAndRotation() //stavlja dimenziju purple krug na put
    {
        this.transform.position = new Vector3(myLevelPath.pathCordinatesArray[myLevelPath.pathCordinatesArray.Length - 1][0], myLevelPath.pathCordinatesArray[myLevelPath.pathCordinatesArray.Length - 1][1], 0.0f);
        // The third value of the second-to-last coordinate is used as an angle in degrees; 90 is
        // subtracted before turning about the z axis.
        this.transform.rotation = Quaternion.AngleAxis(myLevelPath.pathCordinatesArray[myLevelPath.pathCordinatesArray.Length - 2][2] - 90, Vector3.forward);
    }

    void FixedUpdate()
    {
        if (WMain.isGamePaused == false)
        {
            timeSinceLevelStarted += Time.fixedDeltaTime;
            accumulator += Time.fixedDeltaTime;
            if (accumulator >= waitTime)
            {
                // Subtracting instead of resetting keeps the leftover fraction, so checks stay
                // close to one per second.
                accumulator -= waitTime;
                CheckLastBallPosition();
            }
        }
    }

    void CheckLastBallPosition()
    {
        if (myLevelPath.chainOfAllBalls != null && myLevelPath.chainOfAllBalls.First != null)
        {

            // GetPositionOfLastBall returns -1 when the last chain is empty, so the ratio is
            // negative and the rest pose is used.
            if ((float)myLevelPath.GetPositionOfLastBall() / myLevelPath.pathCordinatesArray.Length > 0.8f)

            {


                float yshakeMinus = 0, yshakeplus = 0;
                float positionOfLastBall = myLevelPath.GetPositionOfLastBall();
                float maxLevelToMove = myLevelPath.pathCordinatesArray.Length * 0.9f;
                float minLevelToMove = myLevelPath.pathCordinatesArray.Length * 0.8f;
                if (positionOfLastBall > maxLevelToMove)
                    positionOfLastBall = maxLevelToMove;
                // Offsets grow linearly from 80% to 90% of the path and stay at their maximum
                // beyond; e.g. with 1000 points and the last ball at 850 the fraction is 0.5,
                // giving -0.075 for child 5's first child and 0.2195 for child 4.
                yshakeMinus = 0.15f * ((positionOfLastBall - minLevelToMove) / (maxLevelToMove - minLevelToMove)) * (-1);
                yshakeplus = 0.16f +  0.119f * ((positionOfLastBall - minLevelToMove) / (maxLevelToMove - minLevelToMove));





                this.transform.GetChild(5).GetChild(0).transform.localPosition = new Vector3(-0, yshakeMinus, 0);
                this.transform.GetChild(4).transform.localPosition = new Vector3(-0, yshakeplus, 0);
                return;

            }
            else
            {
                // Below 80% both parts return to their rest heights, 0 and 0.16.
                this.transform.GetChild(5).GetChild(0).transform.localPosition = new Vector3(0, 0, 0);
                this.transform.GetChild(4).transform.localPosition = new Vector3(0, 0.16f, 0);
                return;
            }
        }
    }

    /// <summary>
    /// Returns startPoint moved by up to factor in each of x and y, keeping z.
    /// </summary>
    private Vector3 GetRndCloseVector(Vector3 startPoint, float factor)
    {
        float deltaX, deltaY;
        deltaX = UnityEngine.Random.Range(-1.0f, 1.0f) * factor;
        deltaY = UnityEngine.Random.Range(-1.0f, 1.0f) * factor;

        return new Vector3(startPoint.x + deltaX, startPoint.y + deltaY, startPoint.z);
    }
}
