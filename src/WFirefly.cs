/*
 * Animates a firefly that hovers inside a ball and decides which balls carry one. FixedUpdate
 * makes the graphic pulse in scale and wander inside a circle that shrinks as the graphic grows.
 * The static AddFireifySprite enables the sprite on chosen balls. When such a ball is destroyed,
 * DestroyingBall sends a WFlyingFirefly after a random ball on a random path.
 */
using System;

using UnityEngine;

public class WFirefly : MonoBehaviour
{
    private const float R = 0.32f;
    /// <summary>
    /// Radius of the graphic, scaled along with it; the graphic is kept within R - r of the centre.
    /// </summary>
    private float r = 0.1f;
    private float R_minus_r;
    private const float MAX_STEP = 0.005f;
    private Vector3 dirrectionMovement;

    private float scaleFactor = 1;
    private float currentScale = 1f;
    private const float scaleMin = 1.1f;
    private const float scaleMax = 1.5f;
    public GameObject fireflyGraphic;

    public static WBall ballToDestroy = null;

    private static System.Random randomGenerator = new System.Random();
    private static float nextTime = 0;

    // Use this for initialization
    void Start()
    {
        // scaleFactor is still 1 here, so this call only sets R_minus_r to 0.22 before the real
        // factor is drawn.
        ChangeR();
        scaleFactor = randomGenerator.GetRandomNumber(scaleMin, scaleMax);
        dirrectionMovement = GetRandomVector();
    }

    private void ChangeR()
    {
        fireflyGraphic.transform.localScale *= scaleFactor;
        currentScale *= scaleFactor;
        r *= scaleFactor;
        R_minus_r = R - r;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // scaleFactor is redrawn only outside 1.1 to 1.5, so the scale keeps growing or shrinking
        // by up to 1% per tick until it crosses a bound and reverses. The first tick starts at 1,
        // below the minimum, so the factor drawn in Start is replaced before it is used.
        if (currentScale > scaleMax)
        {
            scaleFactor = randomGenerator.GetRandomNumber(0.99f, 1f);
        }
        else if (currentScale < scaleMin)
        {
            scaleFactor = randomGenerator.GetRandomNumber(1f, 1.01f);
        }
        ChangeR();


        float distance = Vector2.Distance(new Vector3(0, 0, 0), new Vector3(fireflyGraphic.transform.localPosition.x, fireflyGraphic.transform.localPosition.y, 0));
        // Example: at scale 1.5, r is 0.15, and the graphic turns back once it is more than 0.17
        // from centre.
        if (distance > R_minus_r)
        {
            dirrectionMovement = GetRandomVector();
        }

        fireflyGraphic.transform.localPosition += dirrectionMovement;

    }

    /// <summary>
    /// Each axis steps up to MAX_STEP toward the centre: a positive coordinate gets a negative
    /// step, and zero or a negative coordinate gets a positive one.
    /// </summary>
    private Vector3 GetRandomVector()
    {
        float x, y;

        if (fireflyGraphic.transform.localPosition.x > 0)
            x = randomGenerator.GetRandomNumber(-MAX_STEP, 0);
        else
            x = randomGenerator.GetRandomNumber(0, MAX_STEP);
        if (fireflyGraphic.transform.localPosition.y > 0)
            y = randomGenerator.GetRandomNumber(-MAX_STEP, 0);
        else
            y = randomGenerator.GetRandomNumber(0, MAX_STEP);

        return new Vector3(x, y, 0);
    }

    public static bool AddFireifySprite(WBall ball, bool forceFirefly = false)
    {
        if (WMain.Instance.currentLevel.fireflyAverageShow == 0)
            return false;

        if (ball.IsSpecialEffectAttached)
            return false;

        // forceFirefly forces a firefly, skipping the predefined and random checks but not the
        // zero-average or existing-effect checks.
        if (forceFirefly)
        {
            ball.fireflySprite.gameObject.SetActive(true);
            ball.IsSpecialEffectAttached = true;
            return true;
        }

        if (WLevelPath.createdBallIsPredefined) return false;

        // fireflyAverageShow is compared with a draw between 0 and 100, and no firefly is added
        // while reversed balls exist.
        if ((randomGenerator.GetRandomNumber(0f, 100f) < WMain.Instance.currentLevel.fireflyAverageShow) && !WLevelPath.hasReversedBalls)
        {
            ball.fireflySprite.gameObject.SetActive(true);
            ball.IsSpecialEffectAttached = true;
            return true;
        }

        return false;
    }

    private static void SetNextCreationTime()
    {
        nextTime = WMain.Instance.TimerInstance.TimeFORWARD + randomGenerator.GetRandomNumber(1, 2 * WMain.Instance.currentLevel.fireflyAverageShow + 1);
    }

    public static void DestroyingBall(WBall ball)
    {
        // Only a ball with an active sprite releases a firefly; deactivating the sprite first
        // stops a second call from releasing another.
        if (ball.fireflySprite.gameObject.activeSelf)
        {
            ball.fireflySprite.gameObject.SetActive(false);
            WDebug.Log("WFirefly: DestroyingBall");
            DestroyRandomBall(ball.transform.position);
            WMain.Instance.stats.AddDestroyedBall(WBallType.firefly_ball);
        }
        return;
    }

    public static void DestroyRandomBall(Vector3 startPosition)
    {
        // One path is picked at random. If its chain is empty or has no nonspecial ball, no
        // firefly is released and no other path is tried.
        int path = UnityEngine.Random.Range(0, WMain.Instance.levelPaths.Length);
        if (WMain.Instance.levelPaths[path].chainOfAllBalls.Count() != 0)
        {
            WBall targetBall = WMain.Instance.levelPaths[path].chainOfAllBalls.GetRandomNonspecialBall();
            if (targetBall == null) return;
            GameObject flyingFirefly = MonoBehaviour.Instantiate(WTextureResources.instance.flyingFirefly);
            flyingFirefly.transform.position = startPosition;
            flyingFirefly.GetComponent<WFlyingFirefly>().FlyToBall = targetBall;
        }

    }

    public static void ResetTimer()
    {
        nextTime = 0;
    }
}
