/*
 * Runs one level of a ball-chain shooter game from a single MonoBehaviour that other code reaches
 * through a static, lazily found instance. InitStartGame puts one chain at the head of each path,
 * schedules power-ups and waits for the balls to enter. After that, each FixedUpdate handles the
 * end of the game, power-up expiry and rewind, then speed-up mode, and then, path by path, moves
 * the balls, checks the flying shooter ball and resolves combos before rechaining. The static GF
 * flow and powerUpActive together decide how chains move. Booster methods attach effect objects to
 * the shooter's current ball and change its type, and combo counts of 3 or 4 trigger them.
 */
using System.Collections;
using System.Collections.Generic;
using InitScriptName;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WMain : MonoBehaviour
{
	/// <summary>
	/// Static pause flag. FixedUpdate does nothing while it is set. PauseButtonClicked toggles it,
	/// Start clears it and Booster3anim clears it after an explosion.
	/// </summary>
	public static bool isGamePaused;
	public bool gameIsStarted;
	/// <summary>
	/// SetGameFlowByPowerUpActive maps NO, REVERSE, SLOW and STOP to a flow. PLUS5 falls to its
	/// default branch and leaves the flow as it was.
	/// </summary>
	public enum PowerUpType
	{
		NO,
		REVERSE,
		SLOW,
		STOP,
		PLUS5
	}

	/// <summary>
	/// Only FORWARD skips the power-up expiry and rewind block in FixedUpdate, and assigning
	/// FORWARD through GF also resets powerUpActive to NO.
	/// </summary>
	public enum GameFlow
	{
		STANDING,
		FORWARD,
		BACKWARD,
		SLOW,
	}

	public int tutorialStepsWatched;
	public bool isTriggedFinish;
	public bool isFirstBallTouchEnd;
	[HideInInspector]
	public bool firstCahkra;
	[HideInInspector]
	public bool overideTutorial;
	[HideInInspector]
	public int overideTutorialIndex;
	public WLevel currentLevel;
	public WLevelPath[] levelPaths;
	public Vector3[] shooterCoordinates;
	public Vector3[] flowerCoordinates;
	public int[] flowerMinPositionInPath;
	public int scoreInCurrentLevel;
	public int dragonFlyLeftToCollect;
	public int dragonflyEntered;
	public WBall shooterFlyingBall;
	public WChain collidedBallsChain;
	public WBall oppositeCollidedBall;
	public LinkedListNode<WChain> collidedBallsChainNode;
	public LinkedListNode<WBall> collidedBallsNode;
	/// <summary>
	/// FixedUpdate uses this to run the fitting check for a ball in the FLYINGINPATH state only on
	/// the path where it collided.
	/// </summary>
	public WLevelPath collidedLevelPath;
	public WBall collidedBallWithTheOneFromShooter; //nikad nije null ukoliko dodje do kolizije
	public int[,] randMatrix;
	public int matrixLength;
	/// <summary>
	/// Counts combos in a row. Values of 3, or 4 and above, grant a booster in HandleComboConunter.
	/// It is reset when the flying ball leaves the screen, after a bomb explosion and whenever no
	/// chain is still moving COMBOBACKWARD.
	/// </summary>
	public int comboCounter;
	public int ballsCreated;
	public int rewindCounter;
	public static PowerUpType powerUpActive = PowerUpType.NO;
	public static bool rewindActive = false;
	/// <summary>
	/// Sums fixed time steps. CheckPowerUps is called only once this reaches waitTime.
	/// </summary>
	private float accumulator;
	private const float waitTime = 1f; // 1 sekunda

	/// <summary>
	/// Maps each power-up key of the level to the time it is next due. StartPowerUpChecking fills
	/// it, and CheckPowerUps compares each value with the level timer's Time.
	/// </summary>
	private Dictionary<string, float> powerUpTimes;
	private float timeSinceLevelStarted;
	public GameObject Background;
	public GameObject BallsRoot;
	public GameObject LighningBoltPrefab;

	WLevelTimer timerInstance;
	/// <summary>
	/// Fetches the level timer from this GameObject and resets it on first access only, so later
	/// reads keep the running timer.
	/// </summary>
	public WLevelTimer TimerInstance {
		get {
			if(!timerInstance) {
				timerInstance = gameObject.GetComponent<WLevelTimer>();
				timerInstance.ResetTimer();
			}
			return timerInstance;
		}
	}

	public bool IsStartSlowDownOn; // check if start slow down is on in order to avoid loop in fmixedUpdate

	/// <summary>
	/// Speeds are signed. Positive values move a chain forward along its path and negative values
	/// move it back. StartGameSpeed serves both as the entry speed and as the start of speed-up
	/// mode.
	/// </summary>
	public static int ForwardSpeed = 30;
	public static int BackwardSpeed = -30;
	public static int SlowSpeed = 15;
	public static int RewindSpeed = -120;
	public static int BackwardAfterInsertSpeed = -150;
	public static int BackwardAfterNoComboSpeed = -60;
	public static int StartGameSpeed = 500;
	public static int EndGameSpeed = 250;
	public static int InsertBallIncreaseSpeed = 20;
	public static int NoComboIncrease = 20;
	public static int ComboBackwardDecreaseSpeed = 20;
	public static int ComboBackwardMinSpeed = -275;

	// Ne pamti se izmedju navigacije po scenama!
	public static bool PopupTimeIsUpShown = false;

	public WBallType insertedBall;
	/// <summary>
	/// Static, so it outlives a scene load. Start sets it back to STANDING.
	/// </summary>
	static GameFlow gameFlow = GameFlow.STANDING;
    public GameObject prefabStartAnimation;
	public GameObject ballPrefab;
	public List<GameObject> listOfCreatedBoosters; // when I exit from the scene, all this is destroyed
	public LevelStatsForQuest stats;
	public float powerUpTimeLeft;
	public static bool [] collisionHandled; //Da se obradi samo jednom coliding po ciklusu... Stavio sam da se reseuje sa updatom balls 
	/// <summary>
	/// While true, the head chain on each path moves at SpeedUpModeSpeed instead of ForwardSpeed
	/// (see GetForwardSpeed). CheckSpeedUp turns it on and off.
	/// </summary>
	public bool IsInSpeedUpMode;
	public int SpeedUpModeSpeed;

	/// <summary>
	/// Ball diameter measured in path steps, computed once and cached in ballSizeInPath, whose -1
	/// marks it as not yet computed. For example, a diameter of 0.5 with a step length of 0.01
	/// gives 50 steps.
	/// </summary>
	public static int GetBallSizeInPath() {
		if(ballSizeInPath < 0) {
			ballSizeInPath = (int)Mathf.Round(WMaths.GetDubleRadiusOfBall()/WGameSettings.lengthOfOneStepInPath);
		}
		return ballSizeInPath;
	}

	public static void SetGameFlowByPowerUpActive() {
		switch(powerUpActive) {
		case PowerUpType.NO: GF = GameFlow.FORWARD; break;
		case PowerUpType.REVERSE: GF = GameFlow.BACKWARD; break;
		case PowerUpType.SLOW: GF = GameFlow.SLOW; break;
		case PowerUpType.STOP: GF = GameFlow.STANDING; break;
		default: break;
		}
		// Clears the timer's SpecialBlock flag on every call, whatever the power-up.
		Instance.TimerInstance.SpecialBlock = false;
	}

	/// <summary>
	/// Setting FORWARD also forces powerUpActive to NO. Any other flow leaves the active power-up
	/// untouched.
	/// </summary>
	public static GameFlow GF {
		get { return gameFlow; }
		set {
			gameFlow = value;
			if(gameFlow == GameFlow.FORWARD) {
				powerUpActive = PowerUpType.NO;
			}
		}
	}

    /// <summary>
    /// Resets the static flags because static fields keep their values across scene loads. It also
    /// spawns the path start animations and disables the booster buttons until the game starts.
    /// </summary>
    void Start()
    {
		PlayStartAnimation();
		WHUD.instance.SetBoosterButtonsInteractable(false);
		listOfCreatedBoosters = new List<GameObject>();
		stats = new LevelStatsForQuest();
		isGamePaused = false;
		powerUpActive = PowerUpType.NO;
		gameFlow = GameFlow.STANDING;
		rewindActive = false;
		PopupTimeIsUpShown = false; //ne pamti se izmedju navigacije po scenama. 
		WHUD.isBoosterUnlockedTutorialActive = false;

		WFrozen.Initialize();
	}
		
	/// <summary>
	/// The roll-in sound plays on every call, but the gameIsStarted guard lets the setup below run
	/// only once.
	/// </summary>
	public void InitStartGame() {
		WSingletoneAudioController.Instance.PlaySound("ballRoolIn");

		if(gameIsStarted) { return; }

		WShooter.instance.CreateBallForShooter();
		IsStartSlowDownOn = true;
		int pathIndex = 0;
		foreach(WLevelPath levelPath in levelPaths)
		{
			// The new empty chain goes to the head of the path and decelerates from StartGameSpeed
			// to ForwardSpeed as the balls enter.
			WChain newChain = new WChain (levelPath.chainOfAllBalls);
			levelPath.chainOfAllBalls.AddFirst (newChain);
			levelPath.chainOfAllBalls.First.Value.SetSlowDownBEGINNING(StartGameSpeed, ForwardSpeed);
			levelPath.chainOfAllBalls.First.Value.causeOfMovement = WChain.CauseOfMovement.FORWARD; 
			// pathIndex advances only in this branch, so path n takes the nth predefined list of
			// the current level.
			if(WGameSettings.predefinedFirstEnteringBalls.ContainsKey(WMetaData.currentLevel))
			{
				levelPath.predefinedFirstEnteringBallsForThisLevel = new List<WBallType>(WGameSettings.predefinedFirstEnteringBalls[WMetaData.currentLevel][pathIndex++]);
			}
			else
			{
				levelPath.predefinedFirstEnteringBallsForThisLevel = null;
				// Dragonfly levels without predefined balls start every path with the first ball
				// type of the level.
				if(WMetaData.GetCurrentLevelType() == LevelType.DRAGONFLY)
				{
					levelPath.predefinedFirstEnteringBallsForThisLevel = new List<WBallType>(){ Instance.currentLevel.typeOfballs[0] };
				}
			}
		}
		WFlowers.StartInit();
		// Puts the flow into FORWARD before power-ups are scheduled relative to the current
		// timeSinceLevelStarted.
		SetDefaultForwardMovement();
		StartPowerUpChecking();
		gameIsStarted = true;
		comboCounter = 0;
		// Same lazy fetch and reset as the TimerInstance getter, so the timer is ready before the
		// first tick.
		if(!timerInstance) {
			timerInstance = gameObject.GetComponent<WLevelTimer>();
			timerInstance.ResetTimer();
		}
		StartCoroutine(WaitForBallsToEnter());
	}

	/// <summary>
	/// Clears WChain.ballsEntered, then polls until chain code sets it. After that it shows the
	/// level's first tutorial entry, if the level has any.
	/// </summary>
	IEnumerator WaitForBallsToEnter() {
		WChain.ballsEntered = false;
		while(!WChain.ballsEntered) {
			yield return new WaitForSeconds(Time.deltaTime);
		}
		List<string> tutorials = new List<string>();
		if(WGameSettings.tutorialLevels.TryGetValue(WMetaData.currentLevel, out tutorials)) {
			WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelTutorial, new object[]{tutorials[0]});
		}
	}


	/// <summary>
	/// Reads a per-level PlayerPrefs string. Only the exact value "true" counts as watched; a
	/// missing value, an empty value or any other value returns false.
	/// </summary>
	public bool IsTutorialWathcedForCurrentLevel() {
		string hasBeenWathed = PlayerPrefs.GetString("isTutorialWatched_level" + Instance.currentLevel.levelIndex);
		if(string.IsNullOrEmpty(hasBeenWathed)) {
			return false;
		}else if(hasBeenWathed == "false") {
			return false;
		}else if(hasBeenWathed == "true") {
			return true;
		}
		return false;
	}

	/// <summary>
	/// One start animation object per path, each told which path it belongs to.
	/// </summary>
	public void PlayStartAnimation() {
		for (int i = 0; i < levelPaths.Length; i++) {
			GameObject go = Instantiate(prefabStartAnimation);
			go.GetComponent<WStartLevelAnimation>().pathLevel = levelPaths[i];
		}
    }

	void Update()
    {
	}

	/// <summary>
	/// The order within a tick matters. End of game and power-up or rewind state come first, then
	/// speed-up, and then each path is moved before collisions and combos are checked on its new
	/// positions. Rechaining comes last.
	/// </summary>
	void FixedUpdate()
	{                           
		if(isGamePaused || !gameIsStarted) { return; }

		// Reset every tick to any, so that a destroyer type set elsewhere applies only to the tick
		// that set it.
		stats.destroyerBallType = WBallType.any;

		// Ovo pozovi samo jednom! Kada se otvori PopupGameOver i PopupLevelComplete trenutna scena se gasi pa se ponovo ne poziva ceo ovi deo za vreme dok je ovaj izvrsni segment aktivan... :)
		if(WEndLevel.IsEndGame() && !WPopupLevelRewind.Opened && !PopupTimeIsUpShown) 
		{ 
			// A timed level that was not lost ends in the level complete popup. Every other end
			// lets the end-game ball handling run, and rechaining still runs before the early
			// return.
			if(WMetaData.GetCurrentLevelType() == LevelType.TIMED && WEndLevel.endGameCause != WEndLevel.EndGameCause.LOOSE) WSceneGame.OpenPopupLevelComplete();
			else WEndLevel.HandleEndGameBallsEntering();
			WRechainer.RechainWithoutDestroyedBalls_All();
			return; 
		} 

		if(GF != GameFlow.FORWARD)
		{
			// The power-up expires once powerUpTimeLeft falls below the timer's
			// TimeNoBoosterBlocking.
			if(powerUpActive != PowerUpType.NO && Instance.powerUpTimeLeft < Instance.TimerInstance.TimeNoBoosterBlocking)
			{
				DeactivatePowerUp();
			}

			// Rewind stops only when, on every path, the last ball of the last chain is at or
			// before half the path's coordinate count. On a 2000-point path, a last ball at 1001
			// keeps the rewind going and one at 1000 lets it end. Paths without balls don't hold
			// it back.
			if (rewindActive)
			{
				bool isEnought = true;
				foreach(WLevelPath path in levelPaths) {
					if(path.chainOfAllBalls != null && path.chainOfAllBalls.Count() != 0 && path.chainOfAllBalls.Last.Value != null && path.chainOfAllBalls.Last.Value.Count() != 0 && path.chainOfAllBalls.Last.Value.Last.Value != null) {
						if(path.chainOfAllBalls.Last.Value.Last.Value.positionInPath > (path.pathCordinatesArray.Length / 2) ) {
							isEnought = false;
							continue;
						}
					}
				}

				if(isEnought == true)
				{
					// When rewind ends, each path's head chain resumes at ForwardSpeed, the other
					// chains stop, the booster buttons are enabled again and the flow returns to
					// forward.
					foreach (WLevelPath levelPath in levelPaths)
					{
						foreach(WChain chainInPath in levelPath.chainOfAllBalls.linkedListImplementation)
						{
							if (chainInPath == levelPath.chainOfAllBalls.First.Value)
								chainInPath.SetSetSpeedForward(ForwardSpeed);
							else
								chainInPath.SetStop();
						}
					}
					WHUD.instance.SetBoosterButtonsInteractable(true);
					SetDefaultForwardMovement();
				}
			}

		}

		CheckSpeedUp();
		bool isFirstPath = true;
		foreach(WLevelPath levelPath in levelPaths) {
			foreach(WChain chainInPath in levelPath.chainOfAllBalls.linkedListImplementation)
				chainInPath.MyFixedUpdateBefore();

			// Once the game is ending, no new balls are fed into the paths, but the existing ones
			// still move.
			if (!WEndLevel.IsEndGame()) {
				levelPath.ControlInsertingBalls();
			}
			levelPath.MoveAllBalls();

			// A flying ball that has left the screen is pooled by CheckIsBallOnMap, and the missed
			// shot breaks the combo run.
			if(shooterFlyingBall != null) {
				if(CheckIsBallOnMap(shooterFlyingBall)) {
					switch(shooterFlyingBall.ballState) {
						case WBall.BallState.FLYING:
							// isFirstPath is true only for the first path, so the flying ball
							// moves once per tick and not once per path.
							levelPath.chainOfAllBalls.CheckIfFlyingBallStartedColiding(isFirstPath);
							break;
						case WBall.BallState.FLYINGINPATH:
							if(collidedLevelPath == levelPath) {
								levelPath.chainOfAllBalls.CheckIfFlyingBallEndedFitting();
							}
							break;
					}
				}else {
					Instance.comboCounter = 0;
				}
			}

			// One collision flag per chain of this path, reallocated before each path's combo and
			// collision check.
			collisionHandled = new bool[levelPath.chainOfAllBalls.Count()];
			levelPath.chainOfAllBalls.CheckComboAndCollision(false);
			// The level's clock and its power-up and flower checks run once a tick, on the first path.
			if (isFirstPath) UpdateEverySec();
			foreach(WChain chainInPath in levelPath.chainOfAllBalls.linkedListImplementation)
				chainInPath.MyFixedUpdateAfter();

			// Runs after the per-chain post-update, on the path's final state for this tick.
			WChainChecker.CheckEverything(levelPath.chainOfAllBalls);
			isFirstPath = false;
		}

		// Done once after every path has been processed, so chains can be rebuilt without their
		// destroyed balls.
		WRechainer.RechainWithoutDestroyedBalls_All();
	}
	
	/// <summary>
	/// Head chains go back to ForwardSpeed. Other chains stop unless a ball is being inserted or
	/// has just been inserted into them, because those chains keep their own movement.
	/// </summary>
	void DeactivatePowerUp()
	{
		foreach (WLevelPath levelPath in levelPaths)
		{
			foreach(WChain chainInPath in levelPath.chainOfAllBalls.linkedListImplementation) {
				if(chainInPath == levelPath.chainOfAllBalls.First.Value) {
					chainInPath.SetSetSpeedForward(ForwardSpeed);
				}else if(chainInPath.causeOfMovement != WChain.CauseOfMovement.BALLINSERTING && chainInPath.causeOfMovement != WChain.CauseOfMovement.BALLINSERTED) {
					chainInPath.SetStop();
				}
			}
		}
		powerUpActive = PowerUpType.NO;

		if (WShooter.instance.currentBallToShoot.Type == WBallType.firechakra_ball)
		{
			//Chakra nece da gadja
			GF = GameFlow.STANDING;
		}
		else
			SetGameFlowByPowerUpActive();
	}

	/// <summary>
	/// Returns SpeedUpModeSpeed during speed-up mode and ForwardSpeed at all other times.
	/// </summary>
	public int GetForwardSpeed()
	{
		int tempSpeed = 0;
		if(IsInSpeedUpMode) {
			tempSpeed = SpeedUpModeSpeed;
		}else {
			tempSpeed = ForwardSpeed;
		}
		return tempSpeed;
	}

	/// <summary>
	/// True when no path has balls in its head chain, including paths with no chains at all.
	/// </summary>
	private bool AllBallsAreInHole()
	{
		bool allEntered = true;
		foreach (WLevelPath levelPath in levelPaths)
		{
			if(levelPath.chainOfAllBalls.Count() > 0)
				if(levelPath.chainOfAllBalls.First.Value.Count() > 0)
				{
					allEntered = false;
					break;
				}
		}
		return allEntered;
	}

	/// <summary>
	/// Joins neighbouring chains on a path that touch while either one is moving COMBOBACKWARD.
	/// </summary>
	void FixCombiningAfterBallInserting(WLevelPath levelPath)
	{
		
		if(levelPath.chainOfAllBalls.Count() == 0) {
			return;
		}
		

		LinkedListNode<WChain> nodeCurr = levelPath.chainOfAllBalls.linkedListImplementation.First;
		LinkedListNode<WChain> nodeNext = nodeCurr.Next;
		for(	; nodeCurr != null && nodeNext != null								// Ovde iteriram kroz listu ogranjenih lancica -> Iz razloga sto sam zaglejden u spodnjem nivou koda izbrao sam sam da se krecem kroz LinkedList iz razloga da mi bude lakse sa odredjivanjem prethodnika i sledbenika!! - Relacije!
				; nodeCurr = nodeNext, nodeNext = nodeCurr.Next) {

			if(nodeCurr.Value.Count() == 0 || nodeNext.Value.Count() == 0) { continue; }			// Proveravam da li postoji u ulancanima loptica bar po jedna loptica u lancicima kojima proveravam relacije.

			if(nodeNext.Value.First.Value.positionInPath - nodeCurr.Value.Last.Value.positionInPath == GetBallSizeInPath()) {				// U tom scenariju se loptice ulancavaju tj. dodiruju!
				
				// A touching pair is merged toward whichever chain is moving COMBOBACKWARD, the
				// current one being checked first. For example, with a size of 50, a last ball at
				// 400 and a next first ball at 450 touch.
				if(nodeCurr.Value.causeOfMovement == WChain.CauseOfMovement.COMBOBACKWARD) {
					levelPath.chainOfAllBalls.CombineWithNext(nodeCurr);
				}else if(nodeNext.Value.causeOfMovement == WChain.CauseOfMovement.COMBOBACKWARD) {
					levelPath.chainOfAllBalls.CombineWithPrevious(nodeNext);
				}
			}
		}
	}

	/// <summary>
	/// Speed-up mode has three states. It ends when no more balls should be inserted. It slows down
	/// once the front-most tail passes the level's end percentage. Otherwise it holds the head
	/// chains at StartGameSpeed. It starts only after the start slowdown and only when every chain
	/// is in simple movement.
	/// </summary>
	void CheckSpeedUp() {

		float maxPositionPercentage = GetMaxPositionOfLastBallInPathPercentage();

		if(IsInSpeedUpMode) {
			// Once no more balls should be inserted, speed-up ends at once and the head chains
			// drop to ForwardSpeed.
			if(!WEndLevel.CheckIfShouldInsertBalls()) {
				IsInSpeedUpMode = false;
				foreach(WLevelPath levelPath in levelPaths) {
					if(levelPath.chainOfAllBalls != null && levelPath.chainOfAllBalls.Count() > 0) {
						levelPath.chainOfAllBalls.First.Value.SetSetSpeedForward(ForwardSpeed);
					}
				}
			}else if(maxPositionPercentage > currentLevel.percentageForEndingSpeedUp) {
				// Eases down by 8 per tick. From 500 to a ForwardSpeed of 30, that takes 59 ticks
				// (500 − 8·59 = 28, which is clamped to 30), after which the mode switches off.
				SpeedUpModeSpeed -= 8;
				if(SpeedUpModeSpeed <= ForwardSpeed ) {
					SpeedUpModeSpeed = ForwardSpeed;
					IsInSpeedUpMode = false;
				}
				foreach(WLevelPath levelPath in levelPaths) {
					foreach(WChain chain in levelPath.chainOfAllBalls.linkedListImplementation) {
						if(chain == levelPath.chainOfAllBalls.First.Value) {
							chain.SetSetSpeedForward(SpeedUpModeSpeed);
						}
					}
				}
			}else {
				foreach(WLevelPath levelPath in levelPaths) {
					foreach(WChain chain in levelPath.chainOfAllBalls.linkedListImplementation) {
						if(chain == levelPath.chainOfAllBalls.First.Value) {
							chain.SetSetSpeedForward(StartGameSpeed);
						}else {
							chain.SetStop();
						}
					}
				}
			}
		}else if(!IsStartSlowDownOn) {	// START SLOW DOWN SE NE PROVERAVA DA BI SE IZBEGLA ULAZAK U SPEED UP IZ RAZLOGA STO LANCIC U OPISANOM STANJU IMA BRZINE LOPTICA VECE OD ForwardSpeed!				
			// Speed-up never starts while any chain is in a movement other than simple, such as
			// inserting or combo motion.
			if(!AreAllChainsSimpleMovement()) { return; }

			if(GetMaxPositionOfLastBallInPathPercentage() < currentLevel.percentageForStartingSpeedUp) {
				// Destroy-all levels start speed-up only if more than 3 seconds of their
				// ball-inserting time remain. Other level types don't need that margin.
				if((WMetaData.GetCurrentLevelType() != LevelType.DESTROY_ALL) || (WMain.Instance.currentLevel.timeForInsertingBalls - WHUD.instance.tempTimeInLevel > 3f)) {
					WDebug.Log("startuj speedUp " + GetMaxPositionOfLastBallInPathPercentage());
					// Resets the flow and any power-up before entering speed-up, so that a reverse
					// or stop cannot fight the speed-up.
					SetDefaultForwardMovement();
					DeactivatePowerUp();
					IsInSpeedUpMode = true;
					SpeedUpModeSpeed = StartGameSpeed;
					foreach(WLevelPath levelPath in levelPaths) {
						foreach(WChain chain in levelPath.chainOfAllBalls.linkedListImplementation) {
							if(chain == levelPath.chainOfAllBalls.First.Value) {
								chain.SetSetSpeedForward(StartGameSpeed);
							}else {
								chain.SetStop();
							}
						}
					}
				}
			}
		}
	}

	bool AreAllChainsSimpleMovement() {
		foreach(WLevelPath levelPath in levelPaths) {
			foreach(WChain chain in levelPath.chainOfAllBalls.linkedListImplementation) {
				if(!chain.IsSimpleMovement()) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The highest tail position over all paths, as a percentage of each path's length. A tail at
	/// 600 on a 2000-point path gives 30.
	/// </summary>
	public float GetMaxPositionOfLastBallInPathPercentage() {
		float maxPostionPercentage = 0;
		foreach(WLevelPath levelPath in levelPaths) {
			float tempPosition = (100f * levelPath.GetPositionOfLastBallInPath()) / levelPath.pathCordinatesArray.Length;
			if(maxPostionPercentage < tempPosition) {
				maxPostionPercentage = tempPosition;
			}
		}
		return maxPostionPercentage;
	}

	/// <summary>
	/// Called once per tick from the first path. Power-up checks are gated by the accumulator,
	/// while the flower check runs every tick whenever the level defines flower times.
	/// </summary>
	void UpdateEverySec() {

		timeSinceLevelStarted += Time.fixedDeltaTime;
		accumulator += Time.fixedDeltaTime;

		if (accumulator >= waitTime)
		{
			if (currentLevel.powerUpArray.Count > 0)
				CheckPowerUps();
        }
        if (currentLevel.flowerAppearanceTimeInLevel != null && currentLevel.flowerAppearanceTimeInLevel.Length > 0)
        {
            WFlowers.CheckFlowers();
        }
    }

	/// <summary>
	/// Due keys are copied into a separate dictionary first, because assigning to powerUpTimes
	/// while enumerating it would throw an InvalidOperationException.
	/// </summary>
	void CheckPowerUps()
	{
		Dictionary<string, float> toReload = new Dictionary<string, float>();

		foreach (KeyValuePair<string, float> kvp in powerUpTimes)
		{
			if (kvp.Value < Instance.TimerInstance.Time)
				toReload.Add(kvp.Key, kvp.Value);       // Key je zapravo tip powerupa, Value je vreme
		}

		foreach (KeyValuePair<string, float> kvp in toReload)
		{
			CreatePowerUp(kvp.Key);     // Key je zapravo tip powerupa, Value je vreme
			// Each powerUpArray entry holds the minimum delay, the maximum delay and an amount.
			// The next time is the current level time plus a random delay between the first two.
			powerUpTimes[kvp.Key] = timeSinceLevelStarted + Random.Range(currentLevel.powerUpArray[kvp.Key][0], currentLevel.powerUpArray[kvp.Key][1]);
		}
	}

	void CreatePowerUp(string powerUpKey)
	{
		// The plus5 power-up is used only on timed levels. It stays scheduled elsewhere, but
		// nothing is created.
		if (powerUpKey == "plus5" && WMetaData.GetCurrentLevelType() != LevelType.TIMED)
			return;

        // The int overload of Random.Range excludes its upper bound, so this picks a valid path
        // index. Nothing happens if that path is empty or has no non-special ball.
        int randomPath = Random.Range(0, levelPaths.Length);

		if(levelPaths[randomPath].chainOfAllBalls.Count() != 0)
		{
			WBall ballPower = levelPaths[randomPath].chainOfAllBalls.GetRandomNonspecialBall();
			if (ballPower == null)
				return;

			// The third element of the entry is the amount passed to both the ball's power-up
			// coroutine and its sprite blink.
			float ammount = currentLevel.powerUpArray[powerUpKey][2];
			ballPower.PowerUpCoroutine(ammount, powerUpKey);

            ballPower.powerUpSprite.GetComponent<SpriteRenderer>().sprite = WTextureResources.instance.GetPowerSpriteByType(powerUpKey);
            StartCoroutine(ballPower.PowerUpSpriteBlink(ammount));
			ballPower.Type = WBall.GetPowerUpedType(ballPower.Type, powerUpKey);
		}
	}

	/// <summary>
	/// The screen bounds are widened by one ball radius. A ball outside them is pooled and cleared
	/// as the flying ball, except when it sits at the dead-ball position, which is still reported
	/// as on the map.
	/// </summary>
	public bool CheckIsBallOnMap(WBall ball)
	{
		if(ball.transform.position.x > WMetaData.ScreenWorldWidth + WMaths.GetRadiusOfBall() || ball.transform.position.x < - WMetaData.ScreenWorldWidth - WMaths.GetRadiusOfBall() || ball.transform.position.y > WMetaData.ScreenWorldHeight + WMaths.GetRadiusOfBall() || ball.transform.position.y < - WMetaData.ScreenWorldHeight - WMaths.GetRadiusOfBall())
		{
			if(ball.transform.position != WGameSettings.positionOfDeadBalls) {
				WBallPool.InstanceShooter.Add(ball);
				shooterFlyingBall = null;
				
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Cached on first access through FindObjectOfType.
	/// </summary>
	static WMain _instance; //Znaci statik instanca, sva sreca pa nece moci svaki put nova da se zove...
	public static WMain Instance
	{
		get
		{
			if(_instance == null)
	            _instance = FindObjectOfType<WMain>();
			return _instance;
		}
	}
		
	/// <summary>
	/// Returns every ball to the pools, ends the level flow, clears both pools and then loads the
	/// map scene.
	/// </summary>
	public void IdiUMapu()
	{
		Instance.DestroyAllBalls();
		WEndLevel.Break();
				
		WBallPool.InstancePath.Clear();
		WBallPool.InstanceShooter.Clear();
		WBallPool.InstancePath = null;
		WBallPool.InstanceShooter = null;
		
		
		if(Instance.shooterFlyingBall != null)
		{
			WBallPool.InstanceShooter.Add(Instance.shooterFlyingBall);
			Instance.shooterFlyingBall = null;
		}

		SceneManager.LoadScene("SceneMap");
	}

	/// <summary>
	/// Ball objects are handed back to the pools before their chains and the paths are cleared, and
	/// the shooter's flying, current and next balls are pooled as well.
	/// </summary>
	public void DestroyAllBalls()
	{
		foreach(WLevelPath levelPath in levelPaths) {
			foreach(WChain chain in levelPath.chainOfAllBalls.linkedListImplementation) {
				foreach(WBall ball in chain.linkedListImplementation) {
					WBallPool.InstancePath.Add(ball);
				}
				chain.Clear();
			}
		}
		foreach(WLevelPath levelPath in levelPaths) {
			levelPath.chainOfAllBalls.Clear();
		}

		if(shooterFlyingBall != null)
		{
			WBallPool.InstanceShooter.Add(shooterFlyingBall);
			Instance.shooterFlyingBall = null;
		}
		if(WShooter.instance.currentBallToShoot != null)
		{
            WBallPool.InstanceShooter.Add(WShooter.instance.currentBallToShoot);
            WShooter.instance.currentBallToShoot = null;
		}
        if (WShooter.instance.nextBallToShoot != null)
        {
            WBallPool.InstanceShooter.Add(WShooter.instance.nextBallToShoot);
            WShooter.instance.nextBallToShoot = null;
        }
    }

	/// <summary>
	/// A power-up whose delay range is [0, 0] is scheduled 12000 seconds ahead. Any other power-up
	/// gets a random delay inside its range.
	/// </summary>
	void StartPowerUpChecking()
	{
        powerUpTimes = new Dictionary<string, float>();
        foreach (KeyValuePair<string, float[]> kvp in currentLevel.powerUpArray)
        {
            if(kvp.Value[0] == 0f && kvp.Value[1] == 0f)
            {
                powerUpTimes.Add(kvp.Key, timeSinceLevelStarted + 12000f);
            }
            else
            {
                powerUpTimes.Add(kvp.Key, timeSinceLevelStarted + Random.Range(kvp.Value[0], kvp.Value[1]));
            }
        }
	}

	public static int ballSizeInPath = -1;

	/// <summary>
	/// Each press flips the pause state and shows the pause popup, whichever way the state went.
	/// </summary>
	public void PauseButtonClicked() {
		isGamePaused = !isGamePaused;
		WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelPause, null);
	}

	/// <summary>
	/// Attaches the ColorBomb effect and hides the shooter ball's first four children.
	/// DeactivateColorBomb finds the effect by this name and shows those children again.
	/// </summary>
	public void CreateColorBomb()
	{
		GameObject booster = Instantiate(WTextureResources.instance.colorBomb);
		booster.name = "ColorBomb";
		booster.transform.SetParent(WShooter.instance.currentBallToShoot.transform);
		booster.transform.localPosition = new Vector3(0, 0, -1f);
		booster.transform.localRotation = new Quaternion();
		booster.transform.localScale = new Vector3(1f, 1f, 1f);

		stats.AddDestroyedBall(WBallType.colorBomb_ball);
		WShooter.instance.currentBallToShoot.Type = WBallType.colorBomb_ball;
		WShooter.instance.currentBallToShoot.transform.GetChild(0).gameObject.SetActive(false);
		WShooter.instance.currentBallToShoot.transform.GetChild(1).gameObject.SetActive(false);
		WShooter.instance.currentBallToShoot.transform.GetChild(2).gameObject.SetActive(false);
		WShooter.instance.currentBallToShoot.transform.GetChild(3).gameObject.SetActive(false);
	}

	/// <summary>
	/// Tracked in listOfCreatedBoosters and named so that DestroyMegaWokas can find it.
	/// </summary>
	public void CreateFireBall()
	{
		GameObject booster = Instantiate(WTextureResources.instance.fireBallAnimation);
		booster.name = "MegaCylevexFireBomb";
		listOfCreatedBoosters.Add(booster);
		booster.transform.SetParent(WShooter.instance.currentBallToShoot.transform);
		booster.transform.localPosition = new Vector3(0, 0, -4);
		booster.transform.localRotation = new Quaternion();
		booster.transform.localScale = new Vector3(1, 1, 1);

		stats.AddDestroyedBall(WBallType.megawokafire_ball);
		WShooter.instance.currentBallToShoot.Type = WBallType.megawokafire_ball;
	}

	/// <summary>
	/// The ball becomes a fire_ball type. Booster3anim then places the explosion and clears the
	/// balls within the bomb radius.
	/// </summary>
	public void CreateBombBall()
	{
		GameObject booster = Instantiate(WTextureResources.instance.booster3BallPrefab);
		booster.name = "MegaCylevexBombBall";
		listOfCreatedBoosters.Add(booster);
		booster.transform.SetParent(WShooter.instance.currentBallToShoot.transform);
		booster.transform.localPosition = new Vector3(0, 0, -4);
		booster.transform.localRotation = new Quaternion();
		booster.transform.localScale = new Vector3(1, 1, 1);

		WShooter.instance.currentBallToShoot.Type = WBallType.fire_ball;
	}

	public void CreateChakraFireBall()
	{
		// Removes any other named effect from the shooter ball before adding this one.
		DestroyMegaWokas("MegaCylevexChakraFireBomb");
		GameObject booster = Instantiate(WTextureResources.instance.fireBallChakraAnimation);
		booster.name = "MegaCylevexChakraFireBomb";
		booster.transform.localPosition = new Vector3(0, 0, -5);
		booster.transform.localRotation = new Quaternion();
		booster.transform.localScale = new Vector3(1, 1, 1);
	}
	public void CreateTuhnder()
	{
		GameObject go = Instantiate(new GameObject());
		listOfCreatedBoosters.Add(go);
		go.name = "MegaCylevexThunderBolt";
		go.transform.SetParent(WShooter.instance.currentBallToShoot.transform);
		go.transform.localPosition = new Vector3(0, 0, -1f);
		go.transform.localRotation = new Quaternion();
		go.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	public void CreateLightningBall()
	{
		GameObject booster = Instantiate(WTextureResources.instance.LightningBall);
		listOfCreatedBoosters.Add(booster);
		booster.name = "LightningBall";
		booster.transform.SetParent(WShooter.instance.currentBallToShoot.transform);
		booster.transform.localPosition = new Vector3(0, 0, -1f);
		booster.transform.localRotation = new Quaternion();
		booster.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	public void CreateLightBall()
	{
		GameObject booster = Instantiate(WTextureResources.instance.lightBallAnimation);
		booster.name = "MegaCylevexLightBolt";
		booster.transform.SetParent(WShooter.instance.currentBallToShoot.transform);
		booster.transform.localPosition = new Vector3(0, 0, -1f);
		booster.transform.localRotation = new Quaternion();
		booster.transform.localScale = new Vector3(1f, 1f, 1f);
		WShooter.instance.currentBallToShoot.transform.GetChild(0).gameObject.SetActive(false);
		WShooter.instance.currentBallToShoot.transform.GetChild(3).gameObject.SetActive(true);
	}
	/// <summary>
	/// Child names that DestroyMegaWokas looks for. They must match the names the Create methods
	/// assign.
	/// </summary>
	static List <string> MegaCylevexBallNames = new List<string>()
	{
		"MegaCylevexFireBomb",
		"MegaCylevexThunderBolt",
		"LightningBall",
		"MegaCylevexLightBolt",
		"MegaCylevexChakraFireBomb",
		"MegaCylevexBombBall"
	};

	/// <summary>
	/// Destroys every listed effect found under the shooter's current ball, except the one named in
	/// the argument.
	/// </summary>
	public void DestroyMegaWokas(string newMegaCylevexName)
	{
		foreach(var mwName in MegaCylevexBallNames)
		{
			if(mwName!=newMegaCylevexName)
			{
				var mwTransform = WShooter.instance.currentBallToShoot.transform.Find(mwName);
				if (mwTransform != null)
					Destroy(mwTransform.gameObject);
			}
		}
	}

	/// <summary>
	/// Returns without changes when no ColorBomb is attached, so the four children are shown again
	/// only when a bomb was actually removed.
	/// </summary>
	public void DeactivateColorBomb()
	{
		var cbTransform = WShooter.instance.currentBallToShoot.transform.Find("ColorBomb");
		if (cbTransform != null)
			Destroy(cbTransform.gameObject);
		else return;
		WShooter.instance.currentBallToShoot.transform.GetChild(0).gameObject.SetActive(true);
		WShooter.instance.currentBallToShoot.transform.GetChild(1).gameObject.SetActive(true);
		WShooter.instance.currentBallToShoot.transform.GetChild(2).gameObject.SetActive(true);
		WShooter.instance.currentBallToShoot.transform.GetChild(3).gameObject.SetActive(true);
		WShooter.instance.currentBallToShoot.gameObject.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = null;
	}

	/// <summary>
	/// Needs a flying shooter ball. It moves the explosion under Background at that ball's
	/// position, destroys balls within the bomb radius, pools the ball, resets the combo and
	/// unpauses the game.
	/// </summary>
	public void Booster3anim(GameObject expl)
	{
		WBall ball = Instance.shooterFlyingBall;
		expl.transform.parent = Background.transform;
		expl.transform.position = ball.gameObject.transform.position;

		WBallsDestroyer.DestroyInRadius(ball.transform.position, WGameSettings.radiusOfBombBallPowerUp);
		WHUD.instance.ActivateBoosterCancelButton(false);
		WBallPool.InstanceShooter.Add(ball);
		Instance.shooterFlyingBall = null;
		Instance.comboCounter = 0;

		WHUD.instance.BoosterCountersFix(3);
		isGamePaused = false;
	}

	/// <summary>
	/// Blocks input with a popup, then walks each path in turn from its last destroyed ball index
	/// in strides of 1200, giving 100 points every 0.05 s. A 5000-point path starting at 200 scores
	/// at 200, 1400, 2600 and 3800, which is 400 points. The level complete popup follows.
	/// </summary>
	IEnumerator CurveClearBonusCoroutine() {

		WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBlocker, null);
		GameObject pathTrail = Instantiate(WTextureResources.instance.pathTrails);

		List<GameObject> hclist = new List<GameObject>();

		for(int i=0; i<levelPaths.Length; i++) {
			GameObject hc = Instantiate(WTextureResources.instance.HoleCharging);
			hclist.Add(hc);
			hc.transform.position = levelPaths[i].pathHole.transform.position;
		}


		for(int i=0; i<levelPaths.Length; i++) {

			int lastDestroyedBallPositionInPath = levelPaths[i].indexOfLastDestroyedBall;

			while(lastDestroyedBallPositionInPath < levelPaths[i].pathCordinatesArray.Length - 1) {
				yield return new WaitForSeconds(0.05f);

				Vector3 tempCord = new Vector3(levelPaths[i].pathCordinatesArray[lastDestroyedBallPositionInPath][0], levelPaths[i].pathCordinatesArray[lastDestroyedBallPositionInPath][1], -1);
				WHUD.instance.IncreseScore(100, tempCord); 
				pathTrail.transform.position = tempCord;
				lastDestroyedBallPositionInPath += 1200;
				WSingletoneAudioController.Instance.PlaySound("lvlSucceed");
			}
			// The shared trail effect is stopped only after the last path and is destroyed once
			// its particle duration has passed.
			if(i == levelPaths.Length-1) {
				pathTrail.GetComponent<ParticleSystem>().Stop();
				Destroy(pathTrail, pathTrail.GetComponent<ParticleSystem>().main.duration);
			}
		}

		foreach(GameObject hc in hclist) {
			hc.GetComponent<ParticleSystem>().Stop();
			Destroy(hc, hc.GetComponent<ParticleSystem>().main.duration);
		}

		WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupBlocker);
		WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelComplete, null);
	}

	public void StartCurveClearBonusCoroutine()
	{
		StartCoroutine(CurveClearBonusCoroutine());
	}

	/// <summary>
	/// Does nothing until the balls have entered. The combo counter is settled only when no chain
	/// is still moving COMBOBACKWARD, so a run of combos can grow while chains keep pulling back.
	/// </summary>
	public void SetSpeedByGameFlow() {
		if(!WChain.ballsEntered) { return; }
		foreach(WLevelPath lp in levelPaths) {
			lp.chainOfAllBalls.SetSpeedByGameFlow();
		}

		bool comboSpeedAktivno = false;
		foreach(WLevelPath lp in levelPaths) { 
			foreach(WChain c in lp.chainOfAllBalls.linkedListImplementation) {
				if(c.causeOfMovement == WChain.CauseOfMovement.COMBOBACKWARD) {
					comboSpeedAktivno = true;
					break;
				}
			}
		}
		if(!comboSpeedAktivno) {
			if(Instance.comboCounter >= 3) {
				Instance.HandleComboConunter();
			}
			Instance.comboCounter = 0;
		}
	}

	/// <summary>
	/// A booster is skipped while the chakra waits for a shot. A count of 4 or more swaps any color
	/// bomb for a fire ball, and a count of exactly 3 gives a color bomb.
	/// </summary>
	public void HandleComboConunter(){

		if(WChakraNew.currentState == WChakraNew.ChakraStates.WAITINGFORSHOT) {
			return;
		}

		if(comboCounter >= 4) {
			WDebug.Log("HandleComboConunter: comboCounter = " + comboCounter);

			DeactivateColorBomb();
			CreateFireBall();
			comboCounter = 0;
			
		}else if(comboCounter == 3) {
			WDebug.Log("HandleComboConunter: comboCounter = " + 3);
			CreateColorBomb();
			comboCounter = 0;
		}
	}

	/// <summary>
	/// Lists the balls path by path, then chain by chain, in each chain's own order.
	/// </summary>
	public List<WBall> GetAllBallsOnScreen() {
		List<WBall> allBalls = new List<WBall>();

		foreach(WLevelPath lp in Instance.levelPaths) {
			foreach(WChain c in lp.chainOfAllBalls.linkedListImplementation) {
				foreach(WBall b in c.linkedListImplementation) {
					allBalls.Add(b);
				}
			}
		}

		return allBalls;
	}
	
	/// <summary>
	/// The GF setter already clears the power-up when the flow is FORWARD, and the lines below also
	/// stop rewind and speed-up.
	/// </summary>
	public void SetDefaultForwardMovement() {
		GF = WMain.GameFlow.FORWARD;
		powerUpActive = WMain.PowerUpType.NO; 
		rewindActive = false;
		IsInSpeedUpMode = false;
	}

	/// <summary>
	/// When the app loses focus and no popup is open, the settings popup is shown.
	/// </summary>
	void OnApplicationFocus(bool focusStatus) {
		if(focusStatus == false && WSingletonePopupController.Instance.IsAnyPopupOpened() == false) {
			WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupSettings, null);
		}
	}

}
