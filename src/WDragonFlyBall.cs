/*
 * Drives the dragonfly add-on that rides on a chain ball. InitObject binds it to a ball. While the
 * ball is attached, FixedUpdate only scrolls the ball textures at the ball's speed. Once the ball
 * is last in its path, UnattachFromChain takes it off the chain and FixedUpdate moves it along the
 * path itself, speeding up. Passing the path end starts the fly-away animation, or sends the ball
 * straight back to the pool at level end; FlyAway then awards score, flies to the target and hands
 * the ball to WDragonfly.DestroyingBall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WDragonFlyBall : MonoBehaviour
{
    /// <summary>
    /// Set by InitObject; FixedUpdate does nothing until then.
    /// </summary>
    private bool startUpdate = false;
    public bool attachedToChain = true;

    public WBall attachedBall;
    private Animator animator;
    public float tempBallSpeed;
    private WLevelPath attachedLevelPath;
    /// <summary>
    /// Path steps advanced per tick once detached: raised to at least the ball's own speed, then
    /// grown by 2 each tick until it reaches 180.
    /// </summary>
    public int stepsOfMoving = 0;
    /// <summary>
    /// Latches the path-end handling in MoveInPath, so the sound, animation or pool return happen
    /// once.
    /// </summary>
    public bool coroutineCheck = false;
    private Transform dragonflyTarget;
    /// <summary>
    /// Once true, FixedUpdate stops forcing noRotationRoot to identity rotation, so the fly-away
    /// pose set in MoveInPath is kept.
    /// </summary>
    private bool detached = false;
    public GameObject lastOneMark;
    public GameObject noRotationRoot;

    public Renderer ballFront;
    public Renderer ballBack;
    public float rollingSpeed;
    public const float randomPositionStep = 1.5f;

    WLevelPath myLevelPath;

    public void InitObject(WBall rootBall)
    {
        attachedBall = rootBall;
        myLevelPath = rootBall.myChain.myChainOfChains.myLevelPath;
        animator = GetComponent<Animator>();
        attachedLevelPath = attachedBall.myChain.myChainOfChains.myLevelPath;

        startUpdate = true;
        detached = false;
        transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Called from FixedUpdate when IsLast finds this ball last in its path. The ball leaves its
    /// chain so that MoveInPath moves it from then on.
    /// </summary>
    public void UnattachFromChain()
    {        
        attachedBall.myChain.RemoveLast();
        // The detached ball starts at its own speed, raised to WMain.Instance.GetForwardSpeed()
        // when that speed is below WMain.ForwardSpeed.
        stepsOfMoving = attachedBall.GetBallSpeed();
        if (stepsOfMoving < WMain.ForwardSpeed)
            stepsOfMoving = WMain.Instance.GetForwardSpeed();
        attachedToChain = false;
    }

    bool wasPause;

    void FixedUpdate()
    {
        // The animator is switched only on entering or leaving pause, tracked by wasPause, rather
        // than on every tick.
        if (WMain.isGamePaused)
        {
            if (!wasPause)
            {
                gameObject.GetComponent<Animator>().enabled = false;
                wasPause = true;
            }
            return;
        }
        else
        {
            if (wasPause)
            {
                gameObject.GetComponent<Animator>().enabled = true;
                wasPause = false;
            }
        }

        if (startUpdate)
        {
            if (!detached)
                noRotationRoot.transform.rotation = Quaternion.identity;

            if (attachedToChain)
                tempBallSpeed = attachedBall.GetBallSpeed() / 20f;
            else
            {
                if (stepsOfMoving < attachedBall.GetBallSpeed())
                {
                    stepsOfMoving = attachedBall.GetBallSpeed();
                }

                // Example: a ball detached at speed 10 goes 12, 14, … and stops growing at 180; an
                // odd start such as 179 ends at 181. tempBallSpeed is steps/40, so 180 gives a
                // scroll speed of 4.5.
                if (stepsOfMoving < 180)
                    stepsOfMoving += 2;

                tempBallSpeed = stepsOfMoving / 40f;

                MoveInPath(stepsOfMoving);
            }
            MoveTextures(tempBallSpeed);

            // The check runs after moving, so self-driven movement begins on the next tick.
            if (IsLast() && attachedToChain)
            {
                UnattachFromChain();
            }

        }
    }

    /// <summary>
    /// True only when the path reports a last ball and it is this add-on's ball; an empty path
    /// gives false.
    /// </summary>
    private bool IsLast()
    {
        WBall lastBall = attachedBall.myChain.myChainOfChains.myLevelPath.GetLastBallInPath();
        if (lastBall != null)
        {
            if (lastBall == attachedBall)
                return true;
            else return false;
        }
        else
            return false;
    }

    private void MoveTextures(float ballSpeed)
    {
        Vector2 frontOffset = ballFront.material.mainTextureOffset;
        // Front and back scroll in opposite directions by speed × rollingSpeed, so the ball looks
        // as if it rolls; the vertical offset is reset to 0.
        ballFront.material.SetTextureOffset("_MainTex", new Vector2(frontOffset.x - ballSpeed * rollingSpeed, 0));
        Vector2 backOffset = ballBack.material.mainTextureOffset;
        ballBack.material.mainTextureOffset = new Vector2(backOffset.x + ballSpeed * rollingSpeed, 0);
    }

    public void MoveInPath(int steps)
    {
        WBall lastBall = myLevelPath.GetLastBallInPath();
        if (lastBall != null)
        {
            // In speed-up mode the detached ball keeps pace with the path's last ball by taking
            // the larger step count.
            if (WMain.Instance.IsInSpeedUpMode)
            {
                if (lastBall.GetBallSpeed() > steps)
                    steps = lastBall.GetBallSpeed();
            }
        }

        // Each path entry holds x, y and a rotation angle, so steps counts entries to skip.
        attachedBall.positionInPath = attachedBall.positionInPath + steps;

        if (attachedBall.positionInPath < attachedLevelPath.pathCordinatesArray.Length)
        {
            attachedBall.transform.rotation = Quaternion.AngleAxis((attachedLevelPath.pathCordinatesArray[attachedBall.positionInPath][2]), Vector3.forward);
            SetPositionOfBall();
        }
        else
        {
            // Reached once the index runs past the last path entry.
            if (coroutineCheck == false && !WEndLevel.IsEndGame())
            {
                WSingletoneAudioController.Instance.PlaySound("releasedDragonfly");
                coroutineCheck = true;
                animator.Play("DrafonFlyAway");
                dragonflyTarget = GameObject.Find("DragonflyTarget").transform;
                detached = true;
                // GetComponentInParent includes the object itself, so this reads noRotationRoot's
                // own local angles.
                Vector3 currentAngles = noRotationRoot.transform.GetComponentInParent<Transform>().localEulerAngles;

                // In portrait the graphic is mirrored and turned 180 degrees from its current
                // angle; in landscape it is only mirrored.
                if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.PORTRAIT)
                {
                    noRotationRoot.transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, 90);
                    noRotationRoot.transform.localScale = new Vector3(-1, 1, 1);
                    noRotationRoot.transform.localEulerAngles = new Vector3(0, 0, currentAngles.z + 180);
                }
                else
                {
                    noRotationRoot.transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, 0);
                    noRotationRoot.transform.localScale = new Vector3(-1, 1, 1);
                }
            }
            else if (coroutineCheck == false && WEndLevel.IsEndGame())
            {
                coroutineCheck = true;
                // At level end there is no fly-away and no score; the ball goes straight back to
                // the pool.
                WDragonfly.DestroyingBall(attachedBall);
            }
        }
    }

    /// <summary>
    /// FlyAway reads dragonflyTarget, which is set only when MoveInPath passes the path end.
    /// </summary>
    public void flyAway()
    {
        StartCoroutine(FlyAway());
    }

    public void takePosition()
    {
        StartCoroutine(TakePosition());
        lastOneMark.SetActive(false);
    }

    /// <summary>
    /// Returns a value between 0.8 and 2 or between -2 and -0.8, each side with equal chance,
    /// because the integer Range excludes its upper bound.
    /// </summary>
    private float RandomPicker()
    {
        // random between two ranges
        float a = Random.Range(0.8f, 2f);
        float b = Random.Range(-2f, -0.8f);

        float[] choices = new float[] { b, a };
        return choices[(Random.Range(0, choices.Length))];
    }

    IEnumerator TakePosition()
    {
        float _time = Random.Range(0.1f, 0.4f);
        float _elapsedTime = 0.0f;
        // Targets an offset of at least 0.8 from centre on each axis, reached over 0.1 to 0.4
        // seconds.
        Vector3 newPosition = new Vector3(RandomPicker(), RandomPicker(), 0f);
        while (_elapsedTime <= _time)
        {
            noRotationRoot.transform.localPosition = Vector3.Lerp(new Vector3(0f, 0f, 0f), newPosition, _elapsedTime / _time);
            _elapsedTime += Time.deltaTime;

            yield return null;
        }
    }

    IEnumerator FlyAway()
    {
        Vector2 shooterPosition = WShooter.instance.transform.position;
        // The score popup appears at a random point up to 1.5 units from the shooter on each axis.
        Vector2 positionOfScore = new Vector2(shooterPosition.x + WDragonfly.randomGenerator.GetRandomNumber(-randomPositionStep, randomPositionStep), shooterPosition.y + WDragonfly.randomGenerator.GetRandomNumber(-randomPositionStep, randomPositionStep));
        WHUD.instance.IncreseScore(1000, positionOfScore);
        float _time = 0.6f;
        float _elapsedTime = 0.0f;
        Vector3 currentPosition = noRotationRoot.transform.position;

        while (_elapsedTime <= _time)
        {
            noRotationRoot.transform.position = Vector3.Lerp(currentPosition, new Vector3(dragonflyTarget.position.x, dragonflyTarget.position.y, transform.position.z), Mathf.SmoothStep(0, 1, _elapsedTime / _time));
            // Scale shrinks from the mirrored (-1, 1, 1) set in MoveInPath down to zero, while the
            // position eases in with SmoothStep.
            noRotationRoot.transform.localScale = Vector3.Lerp(new Vector3(-1, 1, 1), new Vector3(0, 0, 0), _elapsedTime / _time);
            _elapsedTime += Time.deltaTime;

            yield return null;
        }

        // Stop then Play restarts the target's particles even if they are still playing.
        dragonflyTarget.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        dragonflyTarget.transform.GetChild(0).GetComponent<ParticleSystem>().Play();

        WDragonfly.DestroyingBall(attachedBall);

        WMain.Instance.stats.AddDestroyedBall(WBallType.ball_dragonFly);
    }

    public void SetPositionOfBall()
    {
        // An out-of-range index, including one past the path end, leaves the ball where it is.
        if (attachedBall.positionInPath < 0 || attachedBall.positionInPath >= attachedLevelPath.pathCordinatesArray.Length)
        {
            return;
        }

        attachedBall.transform.localPosition = new Vector3(attachedLevelPath.pathCordinatesArray[attachedBall.positionInPath][0],
                                                            attachedLevelPath.pathCordinatesArray[attachedBall.positionInPath][1], 0);

    }

}
