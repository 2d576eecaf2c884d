/*
 * Flies a released firefly to a target ball and clears the target together with its matching
 * neighbours. Each FixedUpdate retargets when the ball has been sent to the dead-balls position
 * and moves up to 0.15 units toward it. Within 0.42 it destroys the target and the compatible run
 * around it, reports the count to WRechainer.SomethingDestroyed, and removes itself.
 */
using UnityEngine;

public class WFlyingFirefly : MonoBehaviour
{
    private const float R = 0.32f;
    private const float r = 0.1f;
    /// <summary>
    /// Hit distance, the sum of R and r.
    /// </summary>
    private const float R_plus_r = 0.42f;

    public WBall FlyToBall;
    public ParticleSystem trails;

    void FixedUpdate()
    {
        if (FlyToBall == null)
        {
            Destroy(gameObject);
            return;
        }
        // A ball at the dead-balls position counts as gone. If the randomly chosen path is empty,
        // the target stays unchanged and the check repeats next tick.
        if (FlyToBall.transform.position == WGameSettings.positionOfDeadBalls)
        {
            int path = Random.Range(0, WMain.Instance.levelPaths.Length);
            if (WMain.Instance.levelPaths[path].chainOfAllBalls.Count() != 0)
            {
                WBall newTarget = WMain.Instance.levelPaths[path].chainOfAllBalls.GetRandomNonspecialBall();
                if (newTarget == null)
                {
                    Destroy(gameObject);
                    return;
                }
                FlyToBall = newTarget;
            }
        }

        int ballDestroyed = 0;
        bool destroyed;
        Vector3 positionOfDestroyed = new Vector3(0, 0, 0);
        if (Vector3.Distance(FlyToBall.transform.position, transform.position) < R_plus_r)
        {
            if (FlyToBall.Match3DestroyBall(false))
            {
                ballDestroyed++;
                positionOfDestroyed = FlyToBall.transform.position;
            }
            // Finds the target's node, then walks outward both ways trying to destroy balls whose
            // types are compatible with the target. Each walk stops at the first incompatible ball
            // or null entry.
            for (var node = FlyToBall.myChain.First; node != null && node.Value != null; node = node.Next)
            {
                if (node.Value == FlyToBall)
                {
                    for (var previous = node.Previous; previous != null && previous.Value != null; previous = previous.Previous)
                    {
                        if (WBall.AreCompatibleTypes(previous.Value.Type, node.Value.Type))
                        {
                            destroyed = previous.Value.Match3DestroyBall(false);
                            if (destroyed)
                            {
                                // positionOfDestroyed is a sum of positions; it includes the
                                // target's position only if the target itself was destroyed.
                                positionOfDestroyed += previous.Value.transform.position;
                                ballDestroyed++;
                            }
                        }
                        else
                            break;
                    }

                    for (var next = node.Next; next != null && next.Value != null; next = next.Next)
                    {
                        if (WBall.AreCompatibleTypes(next.Value.Type, node.Value.Type))
                        {
                            destroyed = next.Value.Match3DestroyBall(false);
                            if (destroyed)
                            {
                                positionOfDestroyed += next.Value.transform.position;
                                ballDestroyed++;
                            }
                        }
                        else
                            break;
                    }
                }
            }

            WRechainer.SomethingDestroyed(0, ballDestroyed, 0, positionOfDestroyed);
            Destroy(gameObject);
        }

        else
        {
            // Assigned to localPosition; WFirefly.DestroyRandomBall instantiates this object
            // without a parent, so local and world positions match.
            transform.localPosition = Vector3.MoveTowards(transform.position, FlyToBall.transform.position, 0.15f);
        }
    }
}
