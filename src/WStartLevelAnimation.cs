/*
 * Runs the level-start sequence. The first FixedUpdate with a path draws the pattern line from
 * every 100th coordinate, then calls ShooterAnimation. That sets endOfPath so this happens once,
 * plays a random shooter entry clip and disables the shooter's input colliders. EndOfAnimation,
 * invoked after the clip length, re-enables them, calls InitStartGame and destroys this object.
 * The remaining methods place a ball along the path and show the line up to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class WStartLevelAnimation : MonoBehaviour
{
    public Vector3 positionOfBall;
    public int stepsOfMoving;
    public int positionInPath;

    public WLevelPath pathLevel;
    private bool endOfPath = false;
    private bool isParticleEnabled = false;
    private bool animationEnded = false;
    public List<AnimationClip> _clips;

    public string animName;
    public float animTime;
    private int positionsNumber;

    void Start()
    {
        // Integer division: 1250 coordinates give 12 vertices.
        positionsNumber = pathLevel.pathCordinatesArray.Length / 100;
        animationEnded = false;
        stepsOfMoving = 300;
    }

    void FixedUpdate()
    {
        if (pathLevel != null && !endOfPath)
        {
            pathLevel.pathPatternLine.SetVertexCount(positionsNumber);
            for (int i = 0; i < positionsNumber; i++)
            {
                // Depth falls along the line: with 12 vertices the first has z 3.075 and the last
                // 0.325.
                pathLevel.pathPatternLine.SetPosition(i, new Vector3(pathLevel.pathCordinatesArray[i * 100][0], pathLevel.pathCordinatesArray[i * 100][1], 3.1f - 3f * ((i+0.1f)/ positionsNumber)));
            }

            ShooterAnimation();
        }
    }

    public void ShooterAnimation()
    {
        endOfPath = true;
        animTime = 0;
        var animator = WShooter.instance.GetComponent<Animator>();
        // Random.Range with int bounds excludes the maximum, so only 1 or 2 come up and the
        // default branch is not taken.
        switch (Random.Range(1, 3))
        {
            case 1:
                animTime = WTextureResources.AnimationClipLength(animator, "ShooterEnterScene_in2");
                animator.Play("ShooterEnterScene_in2");

                break;
            case 2:
                animTime = WTextureResources.AnimationClipLength(animator, "ShooterEnterScene_in3");
                animator.Play("ShooterEnterScene_in3");
                break;
            default:break;
        }
        
        for (int i = 0; i < WShooter.instance.inputColliders.Length; i++)
        {
            WShooter.instance.inputColliders[i].enabled = false;
        }

        // Input stays disabled until EndOfAnimation runs, animTime seconds later.
        Invoke("EndOfAnimation", animTime);
    }

    public void EndOfAnimation()
    {
        animationEnded = true;

        WStartLevelAnimation[] anims = FindObjectsOfType<WStartLevelAnimation>();
        for (int i = 0; i < WShooter.instance.inputColliders.Length; i++)
        {
            WShooter.instance.inputColliders[i].enabled = true;
        }
        WMain.Instance.InitStartGame();
        Destroy(gameObject, 1.5f);
    }

    public void CheckAreParticlesOnEnd()
    {
        endOfPath = true;
        GetComponent<ParticleSystem>().Stop();
        bool isAllEnded = true;
        // InitStartGame runs only once every instance has reached its path's end; this one already
        // counts because endOfPath was set above.
        WStartLevelAnimation[] anims = FindObjectsOfType<WStartLevelAnimation>();
        for (int i = 0; i < anims.Length; i++)
        {
            if (anims[i].endOfPath == false)
            {
                isAllEnded = false;
                break;
            }
        }
        if (isAllEnded)
        {
            WMain.Instance.InitStartGame();
        }
        animationEnded = true;
        Destroy(gameObject, 1.5f);
    }

    public void SetTransformPositionOfBall()
    {
        // z drops by the share of the path covered: positionInPath 500 of 1000 coordinates
        // subtracts 0.5.
        transform.position = new Vector3(positionOfBall.x, positionOfBall.y, positionOfBall.z - ((float)positionInPath / pathLevel.pathCordinatesArray.Length));
        pathLevel.pathPatternLine.SetVertexCount(positionInPath/100);
        for (int i = 0; i < positionInPath / 100; i++)
        {
            pathLevel.pathPatternLine.SetPosition(i, new Vector3(pathLevel.pathCordinatesArray[i * 100][0], pathLevel.pathCordinatesArray[i*100][1], 0));
        }
    }

    public void SetFieldPositionOfBall()
    {
        // Clamps the index into the coordinate array; for example, -5 becomes 0.
        if (positionInPath > pathLevel.pathCordinatesArray.Length - 1)
            positionInPath = pathLevel.pathCordinatesArray.Length - 1;
        else if (positionInPath < 0)
            positionInPath = 0;

        positionOfBall = new Vector3(pathLevel.pathCordinatesArray[positionInPath][0], pathLevel.pathCordinatesArray[positionInPath][1]);
    }

    private void EnableParticle()
    {
        // Starts the particle system once, after the ball passes coordinate 100.
        if (!isParticleEnabled && positionInPath >= 100)
        {
            isParticleEnabled = true;
            GetComponent<ParticleSystem>().Play();
        }
    }
}
