/*
 * Runs the player's launcher: it holds the current and next balls, creates them from a pool and
 * picks their types, fires, swaps, aims and hops between spots. Awake publishes the component
 * through the static instance that other scripts read. CreateBallForShooter promotes next to
 * current and refills next through CreateNextBallForShooter. ShotCurentBall checks CanShoot and
 * lets booster children consume the shot; otherwise it releases the current ball into flight and
 * clears it, and the caller then refills. ReplaceShooter sets a target that FixedUpdate approaches
 * through TranslateShoter, scaling the shooter up mid-hop.
 */
using System.Collections.Generic;
using UnityEngine;

public class WShooter : MonoBehaviour
{
    public Transform ballsRoot;
    public Transform nextBallToShootRoot;
    public Transform currentBallToShootRoot;
    public GameObject LightPrefab;
    public GameObject Booster2Pregab;

    public GameObject bubaRoot;
    public GameObject postolje;
    private Vector3 translatePosition;

    public WBall currentBallToShoot;
    public WBall nextBallToShoot;
    public string typeOfBallToShoot;
    public string typeOfBallNextToShoot;
    public Vector3 positionOfShooter = new Vector3(-0.21f, 0.15f, 0);

    /// <summary>
    /// Types the player may still get: the random fallback when no coloured ball is on the paths,
    /// and the filter for CheckIsMyBallInBallsLeft.
    /// </summary>
    public WBallType[] typeOfballsLeft;
    /// <summary>
    /// Per-level queue of forced next-ball types, consumed from the front; null when the level has
    /// no entry.
    /// </summary>
    private List<WBallType> predefinedFirstShooterBalls;
    public bool tutorialAcitve;
    public bool boosterBlocking;

    public ParticleSystem dustParticles;
    public ParticleSystem trailParticles;

    /// <summary>
    /// Hop scale range: 1 at both ends of a move, 1.5 at its midpoint.
    /// </summary>
    private const float maxScale = 1.5f, minScale = 1f;

    public BoxCollider2D[] inputColliders;

    public GameObject replaceAreaPrefab;
    public Transform replaceAreaRoot;
    private bool isShooterChangingPosition;
    private float distanceBetweenShooterPositions;
    private WShooterReplaceArea replaceAreaCurrentActive;
    public static WShooter instance;
    private void Awake()
    {
        // Set in Awake so components can reach the shooter from their Start; a later Awake would
        // overwrite it.
        instance = this;
    }

    private void Start()
    {
        this.tutorialAcitve = false;
        this.boosterBlocking = false;
        if (WGameSettings.predefinedFirstShooterBalls.ContainsKey(WMetaData.currentLevel))
        {
            // The new list copies the settings entry, so RemoveAt in CreateNextBallForShooter
            // leaves WGameSettings untouched.
            this.predefinedFirstShooterBalls = new List<WBallType>(WGameSettings.predefinedFirstShooterBalls[WMetaData.currentLevel]);
        }
        else
        {
            this.predefinedFirstShooterBalls = null;
        }
    }

    public bool CanShoot()
    {
        // True only when no blocker holds: game not started, start slow-down, tutorial, a ball in
        // flight, pause, booster blocking, rewind, speed-up or an end-game phase.
        return !(!WMain.Instance.gameIsStarted || WMain.Instance.IsStartSlowDownOn || tutorialAcitve || BallFlying() || WMain.isGamePaused || boosterBlocking || WMain.rewindActive || WMain.Instance.IsInSpeedUpMode || WEndLevel.EndGameBallsEntering() || WEndLevel.IsEndGame());
    }
    private bool BallFlying()
    {
        // A fired ball blocks shooting until it reaches the INPATH state.
        if (WMain.Instance.shooterFlyingBall != null && WMain.Instance.shooterFlyingBall.ballState != WBall.BallState.INPATH)
            return true;
        return false;
    }
    /// <summary>
    /// Returns true only when the ball actually leaves the shooter; false when CanShoot refuses or
    /// a booster consumed the shot, which leaves the current ball loaded.
    /// </summary>
    public bool ShotCurentBall()
    {
        if (!CanShoot())
            return false;

        WDebug.Log("PEW");
        WSkull.ShotHappend = true;
        WGap.ClearGaps();

        if (currentBallToShoot.Type == WBallType.firechakra_ball)
        {
            WChakraNew.ShootHappened = true;
            WMain.Instance.TimerInstance.SpecialBlock = true;
        }

        if (CheckSpecialBehaviours() == false)
            return false;

        // FLYING makes BallFlying true, so CanShoot refuses further shots until the ball is in a
        // path.
        currentBallToShoot.ballState = WBall.BallState.FLYING;
        GetComponent<Animator>().Play("Shooter_shoot");
        currentBallToShootRoot.transform.parent.gameObject.GetComponent<Animator>().Play("CurentBall_in");
        WMain.Instance.shooterFlyingBall = currentBallToShoot;
        currentBallToShootRoot.transform.localScale = Vector3.one;
        currentBallToShoot.transform.position = new Vector3(
            currentBallToShoot.transform.position.x,
            currentBallToShoot.transform.position.y,
            -7f);
        // Unparenting stops the flying ball from following the shooter. Current is then null until
        // the caller runs CreateBallForShooter, as WShooterInput does.
        currentBallToShoot.transform.parent = null;
        currentBallToShoot = null;
        WSingletoneAudioController.Instance.PlaySound("ballRelese");
        
        return true;
    }

    /// <summary>
    /// Looks for booster children by name in a fixed order and handles only the first found. Each
    /// branch consumes the booster, shows child 0, hides child 3 and clears its sprite, resets the
    /// combo counter and hides the cancel button. It then returns false so the ball is not fired;
    /// true means a plain ball.
    /// </summary>
    private bool CheckSpecialBehaviours()
    {
        var lightBolt = currentBallToShoot.transform.Find("MegaCylevexLightBolt");
        if (lightBolt != null)
        {
            Destroy(lightBolt.gameObject);
            currentBallToShoot.transform.GetChild(0).gameObject.SetActive(true);
            currentBallToShoot.transform.GetChild(3).gameObject.SetActive(false);
            currentBallToShoot.gameObject.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = null;
            WBallsDestroyer.DestroyInWidth(transform.position, currentBallToShoot.transform.position, 4f);

            Instantiate(LightPrefab, transform);

            WMain.Instance.comboCounter = 0;
            WHUD.instance.ActivateBoosterCancelButton(false);

            return false;
        }

        var thunderBolt = currentBallToShoot.transform.Find("MegaCylevexThunderBolt");
        if (thunderBolt != null)
        {
            // This makes CanShoot false and stops WShooterInput from rotating the shooter.
            instance.boosterBlocking = true;
            Destroy(thunderBolt.gameObject);
            currentBallToShoot.transform.GetChild(0).gameObject.SetActive(true);
            currentBallToShoot.transform.GetChild(3).gameObject.SetActive(false);
            currentBallToShoot.gameObject.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = null;

            // Expects an active object named ThunderBallRoot(Clone); if Find returns null, the
            // next line throws.
            GameObject boostObj = GameObject.Find("ThunderBallRoot(Clone)");
            Animator animController = boostObj.GetComponent<Animator>();
            animController.Play("ThunderAnimGo");

            WMain.Instance.comboCounter = 0;
            StartCoroutine(WHUD.instance.StopAllFor(1f));
            WHUD.instance.ActivateBoosterCancelButton(false);

            return false;
        }

        var booster1Ball = currentBallToShoot.transform.Find("LightningBall");
        if (booster1Ball != null)
        {
            WBooster1Ball boosterBall = booster1Ball.GetComponent<WBooster1Ball>();
            boosterBall.ZapBalls();
            StartCoroutine(WHUD.instance.StopAllFor(1.5f));

            currentBallToShoot.transform.GetChild(0).gameObject.SetActive(true);
            currentBallToShoot.transform.GetChild(3).gameObject.SetActive(false);
            currentBallToShoot.gameObject.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = null;

            WMain.Instance.comboCounter = 0;
            WHUD.instance.ActivateBoosterCancelButton(false);

            return false;
        }

        return true;
    }
    /// <summary>
    /// Promotes next to current at full scale, creating next first when none exists, then makes a
    /// new next ball.
    /// </summary>
    public void CreateBallForShooter()
    {
        WDebug.Log("CreateBallForShooter");
        if (nextBallToShoot == null)
            CreateNextBallForShooter();
        currentBallToShoot = nextBallToShoot;
        currentBallToShoot.transform.parent = currentBallToShootRoot;
        currentBallToShoot.transform.localPosition = new Vector3(0, 0, -3f);
        currentBallToShoot.transform.localScale = new Vector3(1, 1, 1);
        CreateNextBallForShooter();

        if (this.currentBallToShoot.Type == WBallType.firechakra_ball)
        {
            WMain.GF = WMain.GameFlow.STANDING;
        }
    }

    /// <summary>
    /// Takes a pooled ball and picks its type by precedence: the predefined queue, then a random
    /// colour among path balls, then a random entry of typeOfballsLeft, then the level's first
    /// type. For example, with an empty queue and two colours on the paths, one of those two is
    /// chosen.
    /// </summary>
    public void CreateNextBallForShooter()
    {
        nextBallToShoot = WBallPool.InstanceShooter.Remove();
        if (predefinedFirstShooterBalls != null && predefinedFirstShooterBalls.Count != 0)
        {
            nextBallToShoot.Type = predefinedFirstShooterBalls[0];
            predefinedFirstShooterBalls.RemoveAt(0);
        }
        else
        {
            WBallType[] balls = GetBallsOnScreen();
            if (balls.Length == 0)
            {
                if (this.typeOfballsLeft.Length == 0)
                {
                    nextBallToShoot.Type = WMain.Instance.currentLevel.typeOfballs[0];
                }
                else
                {
                    // Element 0 is taken after the Shuffle call, giving a random pick.
                    new System.Random().Shuffle(this.typeOfballsLeft);
                    nextBallToShoot.Type = this.typeOfballsLeft[0];
                }
            }
            else
            {
                new System.Random().Shuffle(balls);
                nextBallToShoot.Type = balls[0];
            }
        }
        nextBallToShoot.transform.position = new Vector3(0, 0, -3f);
        nextBallToShoot.transform.rotation = this.transform.rotation;
        nextBallToShoot.transform.parent = nextBallToShootRoot;
        string ballNameFromIndex = WTextureResources.GetBallNameFromIndex((int)nextBallToShoot.Type);
        nextBallToShoot.ballRollTexture.GetComponent<Renderer>().material.mainTexture = WTextureResources.instance.GetTextureByBallType(ballNameFromIndex);
        nextBallToShoot.ballShadowTexture.GetComponent<SpriteRenderer>().sprite = WTextureResources.instance.GetShadowBall(nextBallToShoot.Type);
        nextBallToShoot.ballRollTexture.GetComponent<Renderer>().material.SetTexture("_Shadow", WTextureResources.instance.GetShadowBall(nextBallToShoot.Type).texture);
        nextBallToShoot.ballRollTexture.GetComponent<Renderer>().material.SetFloat("_ShadowActive", 1f);
        nextBallToShoot.ballRollTexture.gameObject.SetActive(true);
        nextBallToShoot.transform.localPosition =
            new Vector3(0, 0, -3f);
        // Scale 0.75 marks the waiting ball; the loaded ball uses 1.
        nextBallToShoot.transform.localScale = new Vector3(0.75f, 0.75f, 1);
    }

    /// <summary>
    /// targetPosition is in screen pixels, like a touch position, so the shooter's world position
    /// is converted to screen space before taking the angle.
    /// </summary>
    public void SetRotationOfShooter(Vector3 targetPosition)
    {
        Vector3 diff = targetPosition - Camera.main.WorldToScreenPoint(this.transform.position);

        // In portrait the angle gets 90 degrees added.
        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg + (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.PORTRAIT ? 90 : 0);
        // Example: a target straight to the right gives Atan2 0°, so 0° in landscape and 90° in
        // portrait.
        this.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        postolje.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Returns the distinct types, via WBall.UnspecialType, of path balls below winterWhite in enum
    /// order. The result is empty when there are none and follows HashSet iteration order.
    /// </summary>
    public WBallType[] GetBallsOnScreen()
    {

        HashSet<WBallType> ballsOnScreen = new HashSet<WBallType>();

        foreach (WLevelPath path in WMain.Instance.levelPaths)
        {
            foreach (WChain chain in path.chainOfAllBalls.linkedListImplementation)
            {
                foreach (WBall ball in chain.linkedListImplementation)
                {
                    if (ball.Type < WBallType.winterWhite)
                    {
                        WBallType type = WBall.UnspecialType(ball.type);
                        ballsOnScreen.Add(type);
                    }
                }
            }
        }
        WBallType[] retValue = new WBallType[ballsOnScreen.Count];
        int i = 0;
        foreach (var item in ballsOnScreen)
        {
            retValue[i] = item;
            i++;
        }
        return retValue;
    }

    /// <summary>
    /// With an empty typeOfballsLeft nothing is checked. Otherwise a current or next ball of type
    /// ice or lower in enum order, and absent from the list, goes to the dead-ball position and is
    /// replaced.
    /// </summary>
    public void CheckIsMyBallInBallsLeft()
    {
        List<WBallType> balls = new List<WBallType>(this.typeOfballsLeft);
        if (balls.Count == 0)
        {
            return;
        }
        if (currentBallToShoot.Type <= WBallType.ice && !balls.Contains(currentBallToShoot.Type))
        {
            currentBallToShoot.transform.position = WGameSettings.positionOfDeadBalls;
            currentBallToShoot = null;
            // CreateBallForShooter promotes the next ball and makes a new one, so the check below
            // examines that new next ball.
            CreateBallForShooter();
        }
        if (nextBallToShoot.Type <= WBallType.ice && !balls.Contains(nextBallToShoot.Type))
        {
            nextBallToShoot.transform.position = WGameSettings.positionOfDeadBalls;
            nextBallToShoot = null;
            CreateNextBallForShooter();
        }
    }

    private bool IsBoosterBall()
    {
        // Any of the four named booster children marks the loaded ball as a booster; Unity's
        // object-to-bool conversion treats a missing child as false.
        if (currentBallToShoot.transform.Find("MegaCylevexBombBall") || currentBallToShoot.transform.Find("MegaCylevexThunderBolt") || currentBallToShoot.transform.Find("LightningBall") || currentBallToShoot.transform.Find("MegaCylevexLightBolt"))
            return true;
        return false;
    }
    /// <summary>
    /// Swaps current and next, reparenting and rescaling each. Skipped before game start, when both
    /// types match, or while a booster is loaded.
    /// </summary>
    public void ReplaceBallForShootAndCurrentBall()
    {
        if (!WMain.Instance.gameIsStarted)
            return;

        if (this.currentBallToShoot.Type == this.nextBallToShoot.Type)
            return;

        if (this.IsBoosterBall())
            return;

        // A fire chakra ball leaving the current slot restores game flow and unblocks the timer;
        // one arriving sets STANDING and blocks it.
        if (this.currentBallToShoot.Type == WBallType.firechakra_ball)
        {
            WMain.SetGameFlowByPowerUpActive();
            WMain.Instance.TimerInstance.SpecialBlock = false;
        }

        this.currentBallToShoot.transform.SetParent(this.nextBallToShootRoot);
        this.nextBallToShoot.transform.SetParent(this.currentBallToShootRoot);
        WBall tempBall = this.currentBallToShoot;
        this.currentBallToShoot = this.nextBallToShoot;
        this.nextBallToShoot = tempBall;
        this.currentBallToShoot.transform.localPosition = new Vector3(0, 0, -3f);
        this.currentBallToShoot.transform.localScale = new Vector3(1, 1, 1);
        this.nextBallToShoot.transform.localPosition = new Vector3(0, 0, -3f);
        this.nextBallToShoot.transform.localScale = new Vector3(0.75f, 0.75f, 1);

        if (this.currentBallToShoot.Type == WBallType.firechakra_ball)
        {
            WMain.GF = WMain.GameFlow.STANDING;
            WMain.Instance.TimerInstance.SpecialBlock = true;
        }
    }

    public void ShooterDust()
    {
        WSingletoneAudioController.Instance.PlaySound("landing");
        dustParticles.gameObject.SetActive(true);
        dustParticles.Play();
        // Both particle objects are destroyed after the dust duration, after which these fields
        // refer to destroyed objects.
        Destroy(dustParticles.gameObject, dustParticles.duration);
        trailParticles.Stop();
        Destroy(trailParticles.gameObject, dustParticles.duration);
    }

    /// <summary>
    /// Converts positions to world units by x*0.01-6.83 and y*-0.01+3.84, so (683, 384) maps to (0,
    /// 0). Two or more positions each spawn a replace area, with the shooter on the first. A single
    /// position only places the shooter, and at least one is required.
    /// </summary>
    public void SetShooterPositions(Vector2[] replaceAreasPositions)
    {
        if (replaceAreasPositions.Length > 1)
        {
            for (int i = 0; i < replaceAreasPositions.Length; i++)
            {
                GameObject gO = Instantiate(replaceAreaPrefab);
                gO.name = "ReplaceArea" + (i + 1);

                gO.transform.position = new Vector3((replaceAreasPositions[i].x * 0.01f) - 6.83f, (replaceAreasPositions[i].y * -0.01f) + 3.84f);
                if (i == 0)
                {
                    transform.position = gO.transform.position;
                    // The shooter's own spot is inactive so tapping it does nothing; every other
                    // area accepts taps.
                    gO.GetComponent<WShooterReplaceArea>().isActive = false;
                    replaceAreaCurrentActive = gO.GetComponent<WShooterReplaceArea>();
                }
                else
                {
                    gO.GetComponent<WShooterReplaceArea>().isActive = true;
                }

                gO.transform.SetParent(replaceAreaRoot);
            }
        }
        else
        {
            transform.position = new Vector3((replaceAreasPositions[0].x * 0.01f) - 6.83f, (replaceAreasPositions[0].y * -0.01f) + 3.84f);
        }
    }

    private void TranslateShoter()
    {
        float speed = 13;
        // Moves 13 units per second, using fixedDeltaTime because FixedUpdate drives it.
        // MoveTowards lands exactly on the target at the last step, so the equality test ends the
        // move.
        transform.position = Vector3.MoveTowards(transform.position, translatePosition, speed * Time.fixedDeltaTime);
        if (transform.position == translatePosition)
        {
            isShooterChangingPosition = false;
            transform.localScale = Vector3.one;
        }
        else
        {
            // This holds the remaining distance; folding it past halfway makes scale rise then
            // fall. Example: total 4, remaining 3 folds to 1, giving scale 1 + (1/2)*0.5 = 1.25;
            // remaining 2 gives 1.5.
            float distanceFromStart = Vector2.Distance(transform.position, translatePosition);
            if (distanceFromStart > distanceBetweenShooterPositions / 2)
                distanceFromStart = distanceBetweenShooterPositions - distanceFromStart;
            float scale = minScale + ((distanceFromStart) / (distanceBetweenShooterPositions / 2)) * (maxScale - minScale);
            transform.localScale = new Vector3(scale, scale, 1);
        }
    }
    /// <summary>
    /// The destination turns inactive and the previous spot active again, so only the shooter's
    /// current spot ignores taps.
    /// </summary>
    public void ReplaceShooter(WShooterReplaceArea toArea)
    {
        distanceBetweenShooterPositions = Vector2.Distance(toArea.transform.position, replaceAreaCurrentActive.transform.position);
        toArea.isActive = false;
        replaceAreaCurrentActive.isActive = true;
        replaceAreaCurrentActive = toArea;
        translatePosition = toArea.transform.position;
        isShooterChangingPosition = true;
        WSingletoneAudioController.Instance.PlaySound("jump");
    }



    private void FixedUpdate()
    {
        if (!WMain.isGamePaused)
        {
            if (isShooterChangingPosition)
                TranslateShoter();
        }
    }
}
