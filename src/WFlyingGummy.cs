/*
 * A projectile that flies each frame from a gummy hole toward its target ball and, on contact,
 * makes that ball gummy and destroys itself; WGummyHole spawns it and sets FlyToBall.
 */
using UnityEngine;

public class WFlyingGummy : MonoBehaviour
{

    private const float R = 0.32f;
    private const float r = 0.1f;
    /// <summary>
    /// Contact distance is the ball radius plus the projectile radius, 0.42 units.
    /// </summary>
    private const float R_plus_r = R + r;

    public WBall FlyToBall = null;

    void Update ()
    {

        if (FlyToBall == null)
        {
            Destroy(gameObject);
            return;
        }

        // A ball parked at positionOfDeadBalls has been removed, so a new non-special target is
        // picked from a random path; if that path is empty the old target is kept and the pick is
        // retried next frame.
        if (FlyToBall.transform.position == WGameSettings.positionOfDeadBalls)
        {
            int pathIndex = UnityEngine.Random.Range(0, WMain.Instance.levelPaths.Length);
            if (WMain.Instance.levelPaths[pathIndex].chainOfAllBalls.Count() != 0)
            {

                WBall ball = WMain.Instance.levelPaths[pathIndex].chainOfAllBalls.GetRandomNonspecialBall();
                if (ball == null)
                {
                    Destroy(gameObject);
                    return;
                }

                FlyToBall = ball;
            }
        }
        if (Vector3.Distance(FlyToBall.transform.position, this.transform.position) < R_plus_r)
        {
            
            FlyToBall.gummy = true;
            FlyToBall.SetGummySprite();

            Destroy(gameObject);
            return;
        }


        Vector3 end = FlyToBall.transform.position;
        // Moves at most 0.5 units per frame, so the speed depends on the frame rate.
        transform.localPosition = Vector3.MoveTowards(transform.position, end, 0.5f);


    }
}
