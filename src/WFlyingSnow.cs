/*
 * A snowball projectile spawned by WSnowBallHole; each frame it flies toward FlyToBall, retargets
 * when that ball has been removed, and on contact raises the ball's frozen level, plays a hit
 * effect and destroys itself.
 */
using UnityEngine;


public class WFlyingSnow : MonoBehaviour
{

    private const float R = 0.32f;
    private const float r = 0.1f;
    private const float R_plus_r = R + r;

    public GameObject snowHIT;
    public WBall FlyToBall = null;
    /// <summary>
    /// Frozen levels added on hit; the spawning hole sets it from the level's SnowBallHoleLevel.
    /// </summary>
    public int levelToAdd = 0;

    void Update () {

        if (FlyToBall == null)
        {
            Destroy(gameObject);
            return;
        }

        // Same retarget rule as the gummy projectile: a ball at positionOfDeadBalls is gone, so
        // another random non-special ball is chosen.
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
            WSingletoneAudioController.Instance.PlaySound("snowFrozen");
            // Levels stack across hits but are capped; e.g. frozen 3 plus levelToAdd 2 gives 5,
            // stored as 4.
            FlyToBall.frozen += levelToAdd;
            if (FlyToBall.frozen > 4) FlyToBall.frozen = 4; //MAX is 4 always 

            FlyToBall.SetFrozenSprite();


            // The effect is parented to the ball so it follows it, set 0.5 units toward the
            // camera, and removed after one run of its particle system.
            GameObject snow = Instantiate(snowHIT, FlyToBall.transform);


            ParticleSystem ps = snow.GetComponent<ParticleSystem>();
            snow.transform.localPosition = new Vector3(0, 0, -0.5f);
            Destroy(snow, ps.main.duration);
            Destroy(gameObject);

            return;
        }


        Vector3 end = FlyToBall.transform.position;
        // Slower than the gummy projectile: at most 0.15 units per frame.
        transform.localPosition = Vector3.MoveTowards(transform.position,end, 0.15f);


    }
}
