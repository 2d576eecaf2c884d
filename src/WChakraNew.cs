/*
 * Runs the HUD chakra meter: ActionHappenedStatic queues a gain scaled by ball count, Update feeds
 * it in over about seven unpaused frames, and a full meter waits for a shot, then drains each
 * frame back to empty. CreateChakraBall and PutChakraIntoShooter carry a fire ball from the
 * crystal onto the shooter's loaded ball and give its WChakraBallHandlerl the shadow and shooter
 * effect to clean up. Progress and state are static and are reset in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class WChakraNew : MonoBehaviour
{
	/// <summary>
	/// Anchor positions and uniform scales that OrientationChanged applies when it moves the
	/// crystal between the portrait and landscape HUD parents.
	/// </summary>
	static readonly Vector3 portraitPosition = new Vector3(54f,58f,0f);
	static readonly Vector3 landscapePosition = new Vector3(79, 83f, 0f);
	static readonly Vector3 portraitScale = new Vector3(0.509836f, 0.509836f, 0.509836f); 
	static readonly Vector3 landscapeScale = new Vector3(0.664472f, 0.664472f, 0.664472f); 
	private const float MAX_PROGRESS = 1.0f;
	private const float MIN_PROGRESS = 0.0f;

	private const int INCREASE_STEPS_NO = 7; //number of steps that are used to increase the chakra point
	private const float BACKGROUND_HEIGHT = 250f;
	/// <summary>
	/// Subtracted once per frame while draining, so a meter at 1.0 drops below zero after about 34
	/// frames.
	/// </summary>
	private const float SPEED_OF_DECREASING_TO_ZERO = 0.03f;
	/// <summary>
	/// Normally runs from 0 to 1; ScaleMask draws the bar from it.
	/// </summary>
	public static float currentProgress;
	public GameObject ProgressLevel;
	public GameObject Fusion;
	public GameObject Explosion;
	public GameObject Charged;
	public Image bubblesMask;
	GameObject chakraFireBomb;
	public GameObject ChakraChargedShooter;
	public GameObject ChakraScreenShadow;
	private GameObject screenShadow;


	/// <summary>
	/// NOCHAKRA and NOMOVING accept gains, INCREASING feeds one in, WAITINGFORSHOT holds a full
	/// meter and DECREASINGTOZERO drains after a shot; the last two ignore new gains.
	/// </summary>
	public enum ChakraStates { INCREASING, NOMOVING, DECREASINGTOZERO, NOCHAKRA, WAITINGFORSHOT }
	public static ChakraStates currentState = ChakraStates.NOCHAKRA;

	public float transition;
	private float increaseByAction;
	private float increaseByUpdate;
	private float pointsToIncrease;


	void OnEnable()
	{
	   // A re-enabled Animator starts from its default state, so the full-crystal animation is
	   // replayed if the meter is still charged.
	   if (currentState == ChakraStates.WAITINGFORSHOT)
			GetComponent<Animator>().Play("CharkaKristal_Full");
	}

	public void StopBalls()
	{ //must have this method only when we enable and disable the 2 canvases to have the canvas to disable

	}

	void Awake()
	{
		// ActionHappenedStatic and OrientationChanged reach the crystal through this static field;
		// Unity's null check also treats a destroyed instance as null.
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
		increaseByAction = WMain.Instance.currentLevel.chakraSpeedIncrease;
		GetComponent<Animator>().Play("CharkaKristal_Idle");
		ScaleMask();
	}

	public static bool ShootHappened = false;
	static WChakraNew instance = null;

	public static void ActionHappenedStatic(int ballCount)
	{
		if (instance != null)
		{
			instance.ActionHappened(ballCount);
		}
	}

	private void ActionHappened(int ballCount)
	{
		if (currentState == ChakraStates.DECREASINGTOZERO ||
			currentState == ChakraStates.WAITINGFORSHOT)
			return;

		// Example: 3 balls with a speed of 10 give 0.3 progress, fed in as seven steps of about
		// 0.043. A new action replaces any gain still pending instead of adding to it.
		pointsToIncrease = ballCount * increaseByAction/ 100f;
		increaseByUpdate = pointsToIncrease / INCREASE_STEPS_NO;
		currentState = ChakraStates.INCREASING;
		ScaleMask();
		Fusion.SetActive(true);
		gameObject.GetComponent<Animator>().Play("CharkaKristal_Fusion");
	}

	// Update is called once per frame
	void Update()
	{
		if (WMain.isGamePaused)
		{
			return;
		}
		switch (currentState)
		{
			case ChakraStates.NOCHAKRA:
				if (chakraFireBomb != null)
				{
					Destroy(chakraFireBomb, 3f); //just in case that it was missed i wait 3 seconds and destroy it
					chakraFireBomb = null;
				}
				return;
			case ChakraStates.INCREASING:
				// Filling pauses during rewind or speed-up, and the ScaleMask call at the end of
				// Update is skipped as well.
				if (WMain.rewindActive || WMain.isGamePaused || WMain.Instance.IsInSpeedUpMode )
				{
					return;
				}

				if (pointsToIncrease > 0)
				{
					// Each step adds a seventh of the gain and the last adds what is left, so the
					// meter grows by the whole gain.
					float step = Mathf.Min(increaseByUpdate, pointsToIncrease);
					pointsToIncrease -= step;
					currentProgress += step;
					if (pointsToIncrease <= 0)
					{
						currentState = ChakraStates.NOMOVING;
					}

					// A full meter stops the balls, turns off the colour bomb, records a fire
					// chakra stat and blocks the timer. ShootHappened is cleared so that a stale
					// shot cannot drain the new charge.
					if (currentProgress >= MAX_PROGRESS)
					{
						if (currentProgress == 0f)
							return;

						WMain.Instance.DeactivateColorBomb();
						WMain.Instance.stats.AddDestroyedBall(WBallType.firechakra_ball);
						GetComponent<Animator>().Play("CharkaKristal_Charged");
						currentState = ChakraStates.WAITINGFORSHOT;
						ShootHappened = false;
						WMain.GF = WMain.GameFlow.STANDING;
						WMain.Instance.TimerInstance.SpecialBlock = true;
						pointsToIncrease = 0;
					}
				}
				break;
			case ChakraStates.NOMOVING:
				break;
			case ChakraStates.DECREASINGTOZERO:
			    //utvurdeno od strana na dizajnerite 
				currentProgress -= SPEED_OF_DECREASING_TO_ZERO;

				if (Explosion.activeSelf)
				{
					GetComponent<Animator>().Play("CharkaKristal_Explosion");
				}
				// The last step usually overshoots below zero, so progress is clamped to 0 before
				// returning to NOCHAKRA, where a leftover fire bomb is destroyed three seconds
				// later.
				if (currentProgress  < 0)
				{
					currentProgress = 0;
					currentState = ChakraStates.NOCHAKRA; // if you set.. than shijt will hap[pen.. NoChaka must be set at oveheadUpdate
														 //when you set this mooveState (rechainbeauseofTOUCH) and after oveheadupdate you set NOCHAKRA
														 //status will not change because overhedUpdate does not know thath DecreasingtozerostatuswasSeted
														 // actually DecreasingTostate means that user hasmissed the target
				}
				break;
			case ChakraStates.WAITINGFORSHOT:
				if (ShootHappened)
				{
					 
					currentState = ChakraStates.DECREASINGTOZERO;
					 
					ShootHappened = false;
					Explosion.SetActive(false);
				}
				break;
		}
		ScaleMask();
	}

	public IEnumerator StopAllBallsAfterNonLinearBhv()
	{
		// Polls once per frame. It gives up if a shot happens and waits while any chain on any
		// path has a cause of movement ordered after BOOSTERACTIVATED. Once no chain does, it
		// stops every chain and sets game flow to STANDING.
		while (true) {
			if (ShootHappened)
			{
				yield break;
			}
			bool shouldStop = true;
			foreach (WLevelPath levelPath in WMain.Instance.levelPaths)
			{
				foreach (WChain chain in levelPath.chainOfAllBalls.linkedListImplementation)
				{
					if (chain.causeOfMovement > WChain.CauseOfMovement.BOOSTERACTIVATED)
					{
						shouldStop = false;
						break;
					}
				}
			}
			if (shouldStop)
			{
				foreach (WLevelPath levelPath in WMain.Instance.levelPaths)
				{
					foreach (WChain chain in levelPath.chainOfAllBalls.linkedListImplementation)
					{
						chain.SetStop();
					}
				}
				WMain.GF = WMain.GameFlow.STANDING;
				yield break;
			}
			yield return null;
		}
	}

	public void ScaleMask()
	{
		// Example: progress 0.5 lifts the level marker to 125 and makes the bubble mask 75 tall,
		// at a fixed width of 122.7.
		float barHeight = currentProgress * BACKGROUND_HEIGHT;
		ProgressLevel.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, barHeight);
		bubblesMask.rectTransform.sizeDelta = new Vector2(122.7f, currentProgress * 150.0f);

	}

	// once called this function is going to be used Fusion animation for end state to not be visible
	public void OnFusionAnimEnd()
	{
		if (Fusion.activeSelf)
		{
			Fusion.SetActive(false);
		}
	}

	public void CreateChakraBall()
	{
		// The fire ball is looked up by name, so only one exists at a time, and the object WMain
		// creates must carry exactly that name.
		if (GameObject.Find("MegaCylevexChakraFireBomb") == null)
		{
			WMain.Instance.CreateChakraFireBall();
			chakraFireBomb = GameObject.Find("MegaCylevexChakraFireBomb");
			chakraFireBomb.transform.position = transform.position;
			StartCoroutine(PutChakraIntoShooter());
			screenShadow = Instantiate(ChakraScreenShadow);
			screenShadow.transform.position = new Vector3(0f, 0f, -9f);
			chakraFireBomb.GetComponent<WChakraBallHandlerl>().chakraScreenShadows = screenShadow;
		}

	}

	public IEnumerator PutChakraIntoShooter()
	{

		// Each frame lerps from the ball's current position toward the loaded ball by
		// elapsed/0.45, so the move eases out rather than running at constant speed; both ends use
		// z -8.
		float time = 0.45f;
		float elapsedTime = 0;
		bool done = false;
		while (elapsedTime <= time)
		{
			transition = (elapsedTime / time);
			chakraFireBomb.transform.position = Vector3.Lerp(new Vector3(chakraFireBomb.transform.position.x, chakraFireBomb.transform.position.y, -8), new Vector3(WShooter.instance.currentBallToShoot.transform.position.x, WShooter.instance.currentBallToShoot.transform.position.y, -8), transition);
			elapsedTime += Time.deltaTime;
			WShooter.instance.boosterBlocking = true;
			// Halfway through, about 0.225 s in, the charged effect is spawned once under the
			// shooter and handed over as ccs, which DoChakraExplosion destroys.
			if (transition >= 0.5f && !done)
			{
				done = true;
				GameObject chakraCS = Instantiate(ChakraChargedShooter, WShooter.instance.transform);
				chakraFireBomb.GetComponent<WChakraBallHandlerl>().ccs = chakraCS;
				chakraCS.transform.localPosition = new Vector3(0.129f, 0f, 0f);
				WShooter.instance.GetComponent<Animator>().Play("ShooterGetChakra");
			}
			yield return null;
		}
		// The fire ball becomes a child of the loaded ball, which is retyped as a fire chakra ball
		// with its first two children hidden. Booster blocking lasts for the whole move.
		chakraFireBomb.transform.SetParent(WShooter.instance.currentBallToShoot.transform);
		WShooter.instance.currentBallToShoot.Type = WBallType.firechakra_ball;
		WShooter.instance.currentBallToShoot.gameObject.transform.GetChild(0).gameObject.SetActive(false);
		WShooter.instance.currentBallToShoot.gameObject.transform.GetChild(1).gameObject.SetActive(false);
		chakraFireBomb.transform.localPosition = new Vector3(0, 0, -3);
		chakraFireBomb.transform.localScale = new Vector3(1, 1, 1);
		WShooter.instance.boosterBlocking = false;

		if (WMetaData.currentLevel == 6 && WMain.Instance.firstCahkra == false)
		{
			WShooter.instance.tutorialAcitve = true;
			StartCoroutine(ShowTutorial());
		}

	}

	public IEnumerator ShowTutorial()
	{
		List<string> tutorials = new List<string>();
		// Shows this level's second tutorial text after 0.7 s, so the list needs at least two
		// entries. firstCahkra is set even when the level has no entry, so the tutorial runs once.
		if (WGameSettings.tutorialLevels.TryGetValue(WMetaData.currentLevel, out tutorials))
		{
			yield return new WaitForSeconds(0.7f);
			WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelTutorial, tutorials[1]);

		}
		WMain.Instance.firstCahkra = true;
	}

	public void StopBalls2()
	{
		// Halts ball flow; MoveBalls undoes this by recomputing the flow from the active power-up.
		WMain.GF = WMain.GameFlow.STANDING;
	}

	public void MoveBalls()
	{
		WMain.SetGameFlowByPowerUpActive();
	}

	public static void OrientationChanged(WSceneController.ScreenOrientationState state)
	{
		if (instance == null)
		{
			return;
		}

		if (state == WSceneController.ScreenOrientationState.PORTRAIT)
		{
			instance.transform.localScale = portraitScale;
			instance.transform.parent = WHUD.instance.chakraParentPortrait;
			instance.transform.GetComponent<RectTransform>().anchoredPosition = portraitPosition;
		}
		else if (state == WSceneController.ScreenOrientationState.LANDSCAPE)
		{
			instance.transform.localScale = landscapeScale;
			instance.transform.parent = WHUD.instance.chakraParentLandscape;
			instance.transform.GetComponent<RectTransform>().anchoredPosition = landscapePosition;
		}
	}

	void OnDestroy()
	{
		// Static progress and state survive scene loads, so they are reset here for the next
		// level.
		currentProgress = 0;
		currentState = ChakraStates.NOCHAKRA;
	}
}
