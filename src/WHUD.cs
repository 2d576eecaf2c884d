/*
 * Runs the in-game heads-up display for one level, where most elements exist in two copies (fields
 * ending in 1 and 2) that are updated in pairs. Start reads the current level from WMetaData to
 * place the star markers along a 250-unit progress bar, picks the level-type icon, fills the
 * booster indicators and locks, and wires the settings buttons. Scoring goes through IncreseScore,
 * which raises WMain's score, fills star markers when a threshold is crossed, and starts
 * coroutines that move the bar and the score text toward the new total. Update runs the level
 * clock, and the booster methods spend player boosters, swap the shooter's ball and restore it on
 * cancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WHUD : MonoBehaviour
{
	// Booster indexes for BoosterCountersFix: the lightning booster (WBooster1Ball) is 1, the bomb (WBooster3Bomb) 3.
	public static class BoosterType { public const int Thunder = 1, Kapur = 3; }
	/// <summary>
	/// Set to true by each of the three Create*TutorialRoot methods; nothing in this class sets it
	/// back to false.
	/// </summary>
	public static bool isBoosterUnlockedTutorialActive = false;
	/// <summary>
	/// Parent under which the tutorial roots are created and stretched to full size.
	/// </summary>
	public GameObject HUDInGame;

	public Text newScoreText1;
	public Text newScoreText2;
	/// <summary>
	/// Despite the name, these show a clock only on DESTROY_ALL and TIMED levels;
	/// UpdateTimeInOfLevelInHud writes counts into them on other level types.
	/// </summary>
	public Text timeText1;
	public Text timeText2;
	/// <summary>
	/// Used by CreateLabelInHud, which expects child 0 to carry both a Text and an Animator.
	/// </summary>
	public GameObject labelPrefab;

	public GameObject CylevexOrderRoot1;
	public GameObject CylevexOrderRoot2;

	//Progress line
	public GameObject GreenBar1;
	/// <summary>
	/// Fill bars scaled on x from 0 to 1 by SetProgressBar; Start resets them to 0.
	/// </summary>
	public GameObject GreenBar2;

	/// <summary>
	/// Empty star markers placed in Start at threshold / maxScore * 250 along the bar; the Animator
	/// on each marker's parent plays when that threshold is crossed.
	/// </summary>
	public GameObject ScoreStarEmpty10;
	public GameObject ScoreStarEmpty11;
	public GameObject ScoreStarEmpty12;

	/// <summary>
	/// Full star images whose Image component IncreseScore enables on crossing a threshold; this
	/// class never disables them again.
	/// </summary>
	public GameObject ScoreStarFull10;
	public GameObject ScoreStarFull11;
	public GameObject ScoreStarFull12;

	public GameObject ScoreStarEmpty20;
	public GameObject ScoreStarEmpty21;
	public GameObject ScoreStarEmpty22;

	public GameObject ScoreStarFull20;
	public GameObject ScoreStarFull21;
	public GameObject ScoreStarFull22;

	//Boosters HUD
	public GameObject BoostersRoot1;
	public GameObject BoostersRoot2;
	/// <summary>
	/// Prefabs instantiated by the Create*TutorialRoot methods and stretched to fill HUDInGame.
	/// </summary>
	public GameObject BoosterUnlockedTutorialRootPrefab;
	public GameObject ColorBombTutorialRootPrefab;
	public GameObject FireBombTutorialRootPrefab;

	//Chakra
	public GameObject chakraPrefab;
	/// <summary>
	/// The chakra prefab is only ever placed under the landscape parent.
	/// </summary>
	public Transform chakraParentLandscape;
	public Transform chakraParentPortrait;

	public Sprite BoosterIndicatorZero;
	public Sprite BoosterIndicatorMoreThanZero;

	/// <summary>
	/// Entry i belongs to booster i + 1. Each entry needs at least three children: 0 holds the
	/// count Text, 1 is shown at zero count, and 2 is shown on levels where the booster is not
	/// spent.
	/// </summary>
	public GameObject[] boosterIndicators1;
	public GameObject[] boosterIndicators2;

	/// <summary>
	/// Six buttons: 0 to 2 are boosters 1 to 3 in the first copy, 3 to 5 the same boosters in the
	/// second.
	/// </summary>
	public Button[] boosterBtns;

	//Level type
	public Sprite LevelTypeSimple;
	public Sprite LevelTypeTimed;
	public Sprite LevelTypeDragonfly;
	public Sprite LevelTypeDesmond;

	public GameObject LevelTypeImage1;
	public GameObject LevelTypeImage2;

	//ScoreIncreaser
	public int tempStartScoreOnAdding;
	public int tempDifferenceOfScoreOnAdding;
	public float tempTimeCounterForIncreasingScore;

	/// <summary>
	/// Set in Awake, so the most recently awakened HUD is the one other code reaches.
	/// </summary>
	public static WHUD instance;
	/// <summary>
	/// Interpolated score currently written to the score texts.
	/// </summary>
	private int tempScoreInLevel;
	public GameObject ScoreLbl;
	/// <summary>
	/// Seconds shown by the clock; it counts up on untimed DESTROY_ALL and DRAGONFLY levels and
	/// down otherwise. In this class only Update changes it.
	/// </summary>
	public float tempTimeInLevel;
	Vector3 startPosition;
	Vector3 endPosition;
	Vector3 controlPosition;
	float t;
	/// <summary>
	/// Third-star threshold, stored as a float so the marker and bar divisions give fractions
	/// instead of integer zeros.
	/// </summary>
	float maxScore;
	/// <summary>
	/// Score the progress bar currently shows. It trails WMain's score while SlowlyIncreasingScore
	/// catches up, and it is static, so every HUD instance shares it.
	/// </summary>
	static int currentScoreInProgress;

	public GameObject thunderBallPrefab;
	public Button SettingsButton1;
	public Button SettingsButton2;

	//Boosters
	public Button BoosterCancelBtn1;
	public Button BoosterCancelBtn2;
	/// <summary>
	/// Ball type the shooter held before a booster was activated; CancelBoosterButtonClicked puts
	/// it back.
	/// </summary>
	WBallType oldBallTypeForBoosters;

	/// <summary>
	/// Static flags read by SetBoosterVisibility and SetBoosterButtonsInteractable to decide which
	/// boosters are unlocked.
	/// </summary>
	public static bool showBoostersRoot;
	public static bool showBooster1;
	public static bool showBooster2;
	public static bool showBooster3;

	/// <summary>
	/// When set, BoosterButtonClicked activates the matching booster without checking the player's
	/// stock.
	/// </summary>
	public static bool booster1FirstUse;
	public static bool booster2FirstUse;
	public static bool booster3FirstUse;

	//New HUD stuff
	public Text levelNumber1;
	public Text levelNumber2;

	//boosters locked
	public GameObject booster11Locked;
	public GameObject booster12Locked;
	public GameObject booster13Locked;

	public GameObject booster21Locked;
	public GameObject booster22Locked;
	public GameObject booster23Locked;

	private void Start()
	{
		levelNumber1.text = WMetaData.currentLevel.ToString();
		levelNumber2.text = WMetaData.currentLevel.ToString();
		GreenBar1.transform.localScale = new Vector3(0f, 1f, 1f);
		GreenBar2.transform.localScale = new Vector3(0, 1, 1);
		// If level data is not loaded yet, it is read from the JSON for the current map part.
		// CheckLevelForErrors is then called on each level again and again until it returns false.
		if (WMetaData.allLevels == null)
		{
			WMetaData.SetAllLevelsData(WMetaData.DeserializeLevelsDataFromJSON(WSceneMap.currentMapPart));
			for (var i = 0; i < WMetaData.allLevels.Count; i++)
			{while (WMetaData.CheckLevelForErrors(WMetaData.allLevels[i])) ;}
		}

		// Example: thresholds 1000, 2000 and 4000 give maxScore 4000 and markers at x = 62.5, 125
		// and 250.
		maxScore = WMetaData.allLevels[WMetaData.currentLevel].scoreStars[2];
		ScoreStarEmpty10.transform.localPosition = ScoreStarEmpty20.transform.localPosition = new Vector3(WMetaData.allLevels[WMetaData.currentLevel].scoreStars[0] / maxScore * 250f, 0f, 0f);
		ScoreStarEmpty11.transform.localPosition = ScoreStarEmpty21.transform.localPosition = new Vector3(WMetaData.allLevels[WMetaData.currentLevel].scoreStars[1] / maxScore * 250f, 0f, 0f);
		ScoreStarEmpty12.transform.localPosition = ScoreStarEmpty22.transform.localPosition = new Vector3(WMetaData.allLevels[WMetaData.currentLevel].scoreStars[2] / maxScore * 250f, 0f, 0f);

		// TIMED and DRAGONFLY get their icon only when the level's time or dragonfly setting is
		// nonzero; in any other case the sprite stays as the prefab has it.
		var currectLevelType = WMetaData.GetCurrentLevelType();
		if (currectLevelType == LevelType.TIMED && WMain.Instance.currentLevel.timeToCompleteLevel != 0)
		{
			LevelTypeImage1.GetComponent<Image>().sprite = LevelTypeTimed;
			LevelTypeImage2.GetComponent<Image>().sprite = LevelTypeTimed;
		}
		else if (currectLevelType == LevelType.DESTROY_ALL)
		{
			LevelTypeImage1.GetComponent<Image>().sprite = LevelTypeSimple;
			LevelTypeImage2.GetComponent<Image>().sprite = LevelTypeSimple;
		}
		else if (currectLevelType == LevelType.DRAGONFLY && WMain.Instance.currentLevel.dragonflyAverageShow != 0)
		{
			LevelTypeImage1.GetComponent<Image>().sprite = LevelTypeDragonfly;
			LevelTypeImage2.GetComponent<Image>().sprite = LevelTypeDragonfly;
		}
		else if (currectLevelType == LevelType.DESMOND)
		{
			LevelTypeImage1.GetComponent<Image>().sprite = LevelTypeDesmond;
			LevelTypeImage2.GetComponent<Image>().sprite = LevelTypeDesmond;
		}

		//Refresh booster indicators
		for (int i = 0; i < 3;i++)
		{
			// WPlayer counts boosters from 1 while the arrays count from 0. A positive stock shows
			// child 0 with the count; zero shows child 1 and stores "0" in the hidden text.
			if (WPlayer.GetPlayerBoostersNumber(i + 1) > 0)
			{
				//1st playercoinsdownhud
				boosterIndicators1[i].GetComponent<Image>().sprite = BoosterIndicatorMoreThanZero;
				boosterIndicators1[i].transform.GetChild(0).gameObject.SetActive(true);
				boosterIndicators1[i].transform.GetChild(0).GetComponent<Text>().text = WPlayer.GetPlayerBoostersString(i + 1);
				boosterIndicators1[i].transform.GetChild(1).gameObject.SetActive(false);
				boosterIndicators1[i].transform.GetChild(2).gameObject.SetActive(false);
				//2nd player coinds uphud
				boosterIndicators2[i].GetComponent<Image>().sprite = BoosterIndicatorMoreThanZero;
				boosterIndicators2[i].transform.GetChild(0).gameObject.SetActive(true);
				boosterIndicators2[i].transform.GetChild(0).GetComponent<Text>().text = WPlayer.GetPlayerBoostersString(i + 1);
				boosterIndicators2[i].transform.GetChild(1).gameObject.SetActive(false);
				boosterIndicators2[i].transform.GetChild(2).gameObject.SetActive(false);
			}
			else
			{
				//1st
				boosterIndicators1[i].GetComponent<Image>().sprite = BoosterIndicatorZero;
				boosterIndicators1[i].transform.GetChild(0).gameObject.SetActive(false);
				boosterIndicators1[i].transform.GetChild(0).GetComponent<Text>().text = "0";
				boosterIndicators1[i].transform.GetChild(1).gameObject.SetActive(true);
				boosterIndicators1[i].transform.GetChild(2).gameObject.SetActive(false);
				//2nd
				boosterIndicators2[i].GetComponent<Image>().sprite = BoosterIndicatorZero;
				boosterIndicators2[i].transform.GetChild(0).gameObject.SetActive(false);
				boosterIndicators2[i].transform.GetChild(0).GetComponent<Text>().text = "0";
				boosterIndicators2[i].transform.GetChild(1).gameObject.SetActive(true);
				boosterIndicators2[i].transform.GetChild(2).gameObject.SetActive(false);
			}
		}

		//Boosters are free and infinite on these levels
		if (WMetaData.currentLevel == 37) SetIndicators(0);
		// These level and booster pairs (37 with 1, 19 with 2, 28 with 3) must match the exemption
		// in BoosterCountersFix. They run after the loop so they override the count display it
		// set.
		if (WMetaData.currentLevel == 19) SetIndicators(1);
		if (WMetaData.currentLevel == 28) SetIndicators(2);

		// Runs after the indicators are filled because it can hide indicators of locked boosters.
		SetBoosterVisibility();
		// Writes the clock text once so it is correct before the first Update.
		UpdateTimeInOfLevelInHud();

		// One delegate serves both settings buttons, so both open the same popup.
		UnityEngine.Events.UnityAction settingsClick = () => {
			WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupSettings, null);
		};
		SettingsButton1.onClick.AddListener(settingsClick);
		SettingsButton2.onClick.AddListener(settingsClick);
		// The chakra element is created only for levels with a nonzero chakraSpeedIncrease.
		if (WMain.Instance.currentLevel.chakraSpeedIncrease != 0) Instantiate(chakraPrefab, chakraParentLandscape);

	}

	/// <summary>
	/// Takes a 0-based indicator index. It shows only child 2 with the positive sprite and leaves
	/// the count text as it was.
	/// </summary>
	void SetIndicators (int i)
	{
		//1st
		boosterIndicators1[i].GetComponent<Image>().sprite = BoosterIndicatorMoreThanZero;
		boosterIndicators1[i].transform.GetChild(0).gameObject.SetActive(false);
		boosterIndicators1[i].transform.GetChild(1).gameObject.SetActive(false);
		boosterIndicators1[i].transform.GetChild(2).gameObject.SetActive(true);
		//2nd player coinds uphud
		boosterIndicators2[i].GetComponent<Image>().sprite = BoosterIndicatorMoreThanZero;
		boosterIndicators2[i].transform.GetChild(0).gameObject.SetActive(false);
		boosterIndicators2[i].transform.GetChild(1).gameObject.SetActive(false);
		boosterIndicators2[i].transform.GetChild(2).gameObject.SetActive(true);
	}

	/// <summary>
	/// Called only from Start, so changes to the static flags later in the level do not show here
	/// until the next Start. For each booster it hides or shows the lock overlay, sets both
	/// buttons' interactable state, and shows or hides the indicator.
	/// </summary>
	void SetBoosterVisibility()
	{
		if (showBoostersRoot)
		{
			BoostersRoot1.gameObject.SetActive(true);
			BoostersRoot2.gameObject.SetActive(true);
		}
		else
		{
			BoostersRoot1.gameObject.SetActive(false);
			BoostersRoot2.gameObject.SetActive(false);
		}

		if (showBooster1)
		{
			booster11Locked.gameObject.SetActive(false);
			booster21Locked.gameObject.SetActive(false);
			boosterBtns[0].interactable = true;
			boosterBtns[3].interactable = true;
			boosterIndicators1[0].gameObject.SetActive(true);
			boosterIndicators2[0].gameObject.SetActive(true);
		}
		else
		{
			booster11Locked.gameObject.SetActive(true);
			booster21Locked.gameObject.SetActive(true);
			boosterBtns[0].interactable = false;
			boosterBtns[3].interactable = false;
			boosterIndicators1[0].gameObject.SetActive(false);
			boosterIndicators2[0].gameObject.SetActive(false);
		}

		if (showBooster2)
		{
			booster12Locked.gameObject.SetActive(false);
			booster22Locked.gameObject.SetActive(false);
			boosterBtns[1].interactable = true;
			boosterBtns[4].interactable = true;
			boosterIndicators1[1].gameObject.SetActive(true);
			boosterIndicators2[1].gameObject.SetActive(true);
		}
		else
		{
			booster12Locked.gameObject.SetActive(true);
			booster22Locked.gameObject.SetActive(true);
			boosterBtns[1].interactable = false;
			boosterBtns[4].interactable = false;
			boosterIndicators1[1].gameObject.SetActive(false);
			boosterIndicators2[1].gameObject.SetActive(false);
		}

		if (showBooster3)
		{
			booster13Locked.gameObject.SetActive(false);
			booster23Locked.gameObject.SetActive(false);
			boosterBtns[2].interactable = true;
			boosterBtns[5].interactable = true;
			boosterIndicators1[2].gameObject.SetActive(true);
			boosterIndicators2[2].gameObject.SetActive(true);
		}
		else
		{
			booster13Locked.gameObject.SetActive(true);
			booster23Locked.gameObject.SetActive(true);
			boosterBtns[2].interactable = false;
			boosterBtns[5].interactable = false;
			boosterIndicators1[2].gameObject.SetActive(false);
			boosterIndicators2[2].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears WChain.ballsEntered, then waits about one frame's duration per pass until other code
	/// sets it, and only then creates the booster tutorial.
	/// </summary>
	IEnumerator WaitForBallsToEnter()
	{
		WChain.ballsEntered = false;
		while (!WChain.ballsEntered)
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}
		CreateBoosterUnlockedTutorialRoot();
	}

	/// <summary>
	/// SetParent keeps the world transform by default, so the anchors, zero sizeDelta, rotation,
	/// scale and position are reset afterwards. This makes the root fill HUDInGame exactly.
	/// </summary>
	public void CreateBoosterUnlockedTutorialRoot()
	{
		GameObject GO = Instantiate(BoosterUnlockedTutorialRootPrefab);
		WHUD.isBoosterUnlockedTutorialActive = true;
		GO.transform.SetParent(HUDInGame.transform);
		GO.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);
		GO.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 1f);
		GO.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
		GO.GetComponent<RectTransform>().sizeDelta = Vector3.zero;
		GO.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 0f, 0f);
		GO.GetComponent<RectTransform>().localRotation = Quaternion.identity;
		GO.transform.localScale = Vector3.one;
		GO.transform.localPosition = Vector3.zero;

	}

	/// <summary>
	/// Same layout steps as CreateBoosterUnlockedTutorialRoot, and it also sets
	/// WPopupLevelTutorial.tutorialON.
	/// </summary>
	public void CreateColorBombTutorialRoot()
    {
		GameObject GO = Instantiate(ColorBombTutorialRootPrefab);
		WHUD.isBoosterUnlockedTutorialActive = true;
		GO.transform.SetParent(HUDInGame.transform);
		GO.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);
		GO.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 1f);
		GO.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
		GO.GetComponent<RectTransform>().sizeDelta = Vector3.zero;
		GO.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 0f, 0f);
		GO.GetComponent<RectTransform>().localRotation = Quaternion.identity;
		GO.transform.localScale = Vector3.one;
		GO.transform.localPosition = Vector3.zero;

		WPopupLevelTutorial.tutorialON = true;

    }

	/// <summary>
	/// Same as CreateColorBombTutorialRoot, using the fire bomb prefab.
	/// </summary>
	public void CreateFireBombTutorialRoot()
	{
		GameObject GO = Instantiate(FireBombTutorialRootPrefab);
		WHUD.isBoosterUnlockedTutorialActive = true;
		GO.transform.SetParent(HUDInGame.transform);
		GO.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);
		GO.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 1f);
		GO.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
		GO.GetComponent<RectTransform>().sizeDelta = Vector3.zero;
		GO.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 0f, 0f);
		GO.GetComponent<RectTransform>().localRotation = Quaternion.identity;
		GO.transform.localScale = Vector3.one;
		GO.transform.localPosition = Vector3.zero;

		WPopupLevelTutorial.tutorialON = true;
	}

	private void Update()
	{
		// The clock runs only during live play: not rewinding, game started, rewind popup closed
		// and not paused. StopAllFor relies on the pause check to freeze it.
		if (!WMain.rewindActive && WMain.Instance.gameIsStarted && !WPopupLevelRewind.Opened && !WMain.isGamePaused)
		{
			if (WMetaData.GetCurrentLevelType() == LevelType.DESTROY_ALL ||WMetaData.GetCurrentLevelType() == LevelType.DRAGONFLY)
			{
				// A zero time limit makes the clock a stopwatch that counts up with no end
				// condition.
				if (WMain.Instance.currentLevel.timeToCompleteLevel == 0) 
				{
					// SpecialBlock, which ActivateBooster sets, freezes the clock while a booster
					// is active.
					if (!WMain.Instance.TimerInstance.SpecialBlock) tempTimeInLevel += Time.deltaTime;
				}
				else
				{
					if (!WMain.Instance.TimerInstance.SpecialBlock) tempTimeInLevel -= Time.deltaTime;
					// The countdown is clamped at 0 and WEndLevel.TimeEqualZero is raised. Because
					// the check runs every frame, the flag is set again on each frame after time
					// runs out.
					if (tempTimeInLevel <= 0)
					{
						tempTimeInLevel = 0;
						WEndLevel.TimeEqualZero = true;
					}
				}
			}

			else
			{
				// TIMED, DESMOND and any other type always count down.
				if (!WMain.Instance.TimerInstance.SpecialBlock) tempTimeInLevel -= Time.deltaTime;
				if (tempTimeInLevel <= 0)
				{
					tempTimeInLevel = 0;
					WEndLevel.TimeEqualZero = true;
				}
			}
				
			UpdateTimeInOfLevelInHud();
		}
	}

	private void CheckIfTimedLevelEnded()
	{
		// WMain.PopupTimeIsUpShown prevents a second time-is-up popup; this method does not set
		// that flag itself.
		if (!WMain.PopupTimeIsUpShown)
		{
			WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupTimeIsUp, null);			
		}
	}

	/// <summary>
	/// Points are 50 per ball plus a bonus chosen by WMain's combo counter. Example: counter 2 with
	/// 4 balls gives 1000 + 200 = 1200 and the label "COMBO x2". Any counter of 6 or more, and any
	/// negative one, takes the default 12000 bonus.
	/// </summary>
	public void IncreseScoreTask(int ballCount, Vector3 position)
	{
		int scoreCount = 0;
		var additionalText = string.Empty;

		switch (WMain.Instance.comboCounter)
		{
			case 0:
				scoreCount = 50 * ballCount;
				break;
			case 1:
				scoreCount = 500 + 50 * ballCount;
				additionalText = "COMBO x1";
				break;
			case 2:
				scoreCount = 1000 + 50 * ballCount;
				additionalText = "COMBO x2";
				break;
			case 3:
				scoreCount = 1500 + 50 * ballCount;
				additionalText = "COMBO x3";
				break;
			case 4:
				scoreCount = 3000 + 50 * ballCount;
				additionalText = WLocalization.Get("awesome");
				break;
			case 5:
				scoreCount = 6000 + 50 * ballCount;
				additionalText = WLocalization.Get("perfect");
				break;
			default:
				scoreCount = 12000 + 50 * ballCount;
				additionalText = WLocalization.Get("fantastic");
				break;
		}

		IncreseScore(scoreCount, position, additionalText);

		// Each scoring path also reports the ball count to the chakra system.
		WChakraNew.ActionHappenedStatic(ballCount);
	}

	public void IncreseScoreSpecial(int ballCount, Vector3 position)
	{
		int scoreCount = 0;

		// No combo bonus and no extra label text, only 50 per ball.
		scoreCount = 50 * ballCount;

		IncreseScore(scoreCount, position);

		WChakraNew.ActionHappenedStatic(ballCount);
	}


	public void IncreseScoreBooster(int ballCount, Vector3 position)
	{
		int scoreCount = 0;

		// Flat 1000 plus 100 per ball; for example, 5 balls give 1500.
		scoreCount = 1000 + 50 * ballCount*2;

		IncreseScore(scoreCount, position);

		WChakraNew.ActionHappenedStatic(ballCount);
	}

	private void Awake()
	{
		instance = this;
	}

	public void IncreseScore(int points, Vector3 positionOfScoreLabel, string additionalStringForLabel = "", Color32 additionalTextColor = new Color32(), string fromWhere = "")
	{
		// A coroutine started by name can only be stopped by name. This is why the text animation
		// is started with a string at the end, so a new addition restarts it from the latest
		// total.
		StopCoroutine("ChangeScoreInTextAndSlider");
		CreateScoreLabel(points, positionOfScoreLabel, additionalStringForLabel, additionalTextColor, fromWhere);

		tempStartScoreOnAdding = WMain.Instance.scoreInCurrentLevel;
		tempDifferenceOfScoreOnAdding = points;
		tempTimeCounterForIncreasingScore = 0;

		// The bar restarts from the previous total. Earlier SlowlyIncreasingScore runs are not
		// stopped and keep adding to the same counter, but each one clamps it at the final total.
		currentScoreInProgress = WMain.Instance.scoreInCurrentLevel;
		WMain.Instance.scoreInCurrentLevel += points;

		// The bar moves a tenth of the points per frame, with a minimum of 1. Example: 1200 points
		// move 120 per frame, so about 10 frames; 5 points move 1 per frame.
		StartCoroutine(SlowlyIncreasingScore(points / 10 == 0 ? 1 : points / 10));


		int prevScore = WMain.Instance.scoreInCurrentLevel - points;
		int actualScore = WMain.Instance.scoreInCurrentLevel;

		int oneStar = WMetaData.allLevels[WMetaData.currentLevel].scoreStars[0];
		int twoStar = WMetaData.allLevels[WMetaData.currentLevel].scoreStars[1];
		int threeStar = WMetaData.allLevels[WMetaData.currentLevel].scoreStars[2];

		var scrOrientation = WSceneController.Instance.GetState();
		if (scrOrientation == WSceneController.ScreenOrientationState.LANDSCAPE)
		{
			// A star fires only when prev < threshold <= actual, so each crossing triggers once,
			// and one large addition can fill several stars in the same call. Only the first
			// star's animation depends on screen orientation.
			if (prevScore < oneStar && actualScore >= oneStar)
			{
				ScoreStarFull10.GetComponent<Image>().enabled = true;
				ScoreStarFull20.GetComponent<Image>().enabled = true;
				ScoreStarEmpty10.transform.parent.GetComponent<Animator>().Play("ScoreShootAnimationLandscape");
				ScoreStarEmpty20.transform.parent.GetComponent<Animator>().Play("ScoreShootAnimationLandscape");
			}
		}
		else if (scrOrientation == WSceneController.ScreenOrientationState.PORTRAIT)
		{
			if (prevScore < oneStar && actualScore >= oneStar)
			{
				ScoreStarFull10.GetComponent<Image>().enabled = true;
				ScoreStarFull20.GetComponent<Image>().enabled = true;
				ScoreStarEmpty10.transform.parent.GetComponent<Animator>().Play("ScoreShootAnimationPortrait");
				ScoreStarEmpty20.transform.parent.GetComponent<Animator>().Play("ScoreShootAnimationPortrait");
			}
		}

		if (prevScore < twoStar && actualScore >= twoStar)
		{
			ScoreStarFull11.GetComponent<Image>().enabled = true;
			ScoreStarFull21.GetComponent<Image>().enabled = true;
			ScoreStarEmpty11.transform.parent.GetComponent<Animator>().Play("ScoreStarAnimation_NoParticles");
			ScoreStarEmpty21.transform.parent.GetComponent<Animator>().Play("ScoreStarAnimation_NoParticles");
		}

		if (prevScore < threeStar && actualScore >= threeStar)
		{
			ScoreStarFull12.GetComponent<Image>().enabled = true;
			ScoreStarFull22.GetComponent<Image>().enabled = true;
			ScoreStarEmpty12.transform.parent.GetComponent<Animator>().Play("ScoreStarAnimation_NoParticles");
			ScoreStarEmpty22.transform.parent.GetComponent<Animator>().Play("ScoreStarAnimation_NoParticles");
		}
		StartCoroutine("ChangeScoreInTextAndSlider");
	}

	IEnumerator SlowlyIncreasingScore(int points)
	{
		while (true)
		{
			currentScoreInProgress += points;
			if (currentScoreInProgress >= WMain.Instance.scoreInCurrentLevel)
			{
				currentScoreInProgress = WMain.Instance.scoreInCurrentLevel;
				SetProgressBar();

				yield break;
			}
			SetProgressBar();

			yield return null;

		}
	}

	void SetProgressBar()
	{
		// Example: 3000 of a 4000 maximum scales the bar to 0.75. Scores past the third star are
		// clamped to a full bar.
		var score = currentScoreInProgress / maxScore;
		if (score > 1) score = 1;
		GreenBar1.transform.localScale = new Vector3(score, 1f, 1f);
		GreenBar2.transform.localScale = new Vector3(score, 1f, 1f);
	}

	IEnumerator ChangeScoreInTextAndSlider()
	{
		yield return new WaitForSeconds(0.05f);

		while(true)
		{			
			yield return new WaitForSeconds(0.05f);
			if (tempTimeCounterForIncreasingScore < 0.5f)
			{
				tempTimeCounterForIncreasingScore += 0.05f;
				// Each 0.05-second tick moves the shown total toward the target. Example: start
				// 2000 and difference 1200 show 2120 after the first tick, and 10 ticks cover 0.5
				// seconds.
				tempScoreInLevel = tempStartScoreOnAdding + (int)Mathf.Round(tempDifferenceOfScoreOnAdding * tempTimeCounterForIncreasingScore / 0.5f);
				newScoreText1.GetComponent<Text>().text = tempScoreInLevel.ToString();
				newScoreText2.GetComponent<Text>().text = tempScoreInLevel.ToString();
			}
			else
			{
				// The last pass writes WMain's real total, so rounding or later additions end up
				// shown exactly.
				newScoreText1.GetComponent<Text>().text = WMain.Instance.scoreInCurrentLevel.ToString();
				newScoreText2.GetComponent<Text>().text = WMain.Instance.scoreInCurrentLevel.ToString();
				break;
			}
		}
	}

	public void CreateScoreLabel(int points, Vector3 positionOfScoreLabel, string additionalStringForLabel, Color32 additionalTextColor, string fromWhere)
	{
		var additionalPointsString = string.Empty;
		if (points != 0)
		{
			// A zero score gives a label with only the extra text; otherwise the points go on a
			// second line, as in "COMBO x2\n+1200".
			additionalPointsString = "\n+" + points;
		}

		// The world position is scaled by 100 into HUD units, with z fixed at -2.
		var newLabelPosition = new Vector3(positionOfScoreLabel.x * 100, positionOfScoreLabel.y * 100, -2f);

		string labelText = additionalStringForLabel + additionalPointsString;
		string playType = "playUp";

		if (fromWhere == "strike")
		{
			playType = "playUpFast";
		}

		// The Color32 argument converts implicitly to the Color that PopScoreOnMatch3 expects.
		StartCoroutine(PopScoreOnMatch3(labelText, newLabelPosition, additionalTextColor));
	}

	public IEnumerator PopScoreOnMatch3(string lblText = "", Vector3 lblPosition = new Vector3(), Color lblOutlineColor = new Color())
	{
		// The label appears 0.3 seconds after the score is counted.
		yield return new WaitForSeconds(0.3f);

		var lbl = Instantiate(ScoreLbl, lblPosition, Quaternion.identity);
		lbl.name = "HUDlbl" + lblText;
		lbl.GetComponentInChildren<Text>().text = lblText;
		// An all-zero colour means no colour was passed, so white is used instead.
		if (lblOutlineColor == new Color())
		{
			lblOutlineColor = new Color(1, 1, 1);
		}
		// The outline alpha is forced to 1, so the default colour argument gives an opaque white
		// outline.
		lbl.GetComponentInChildren<Outline>().effectColor = new Color(lblOutlineColor.r, lblOutlineColor.g, lblOutlineColor.b, 1f);
		lbl.transform.SetParent(transform);
		lbl.transform.SetAsLastSibling();

		lbl.transform.localScale = new Vector3(1f, 1f, 1f);

		GameObject lblParticles = lbl.transform.GetChild(0).transform.GetChild(0).gameObject;
		// In portrait mode x and y are swapped and divided by the long-side to short-side ratio.
		// Example: 1920x1080 gives delta of about 1.78, so (178, 100) becomes (about 56, -100),
		// and the label is drawn at 0.65 scale.
		if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.PORTRAIT)
		{
			lbl.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

			var delta = Screen.width > Screen.height ? (float)Screen.width / Screen.height : (float)Screen.height / Screen.width;
			lbl.transform.localPosition = new Vector3(lblPosition.y / delta, -lblPosition.x / delta, -2f);
			lbl.transform.localScale = new Vector3(0.65f, 0.65f, 1f);
		}
		else
		{
			lbl.transform.localPosition = new Vector3(lblPosition.x, lblPosition.y, -2f);
		}

		// The label removes itself after 3 seconds.
		Destroy(lbl, 3f);
	}

	public void CreateLabelInHud(string lblText = "", Color32 lblColor = new Color32(), int lblFontSize = 30, bool lblPlay = true, string lblPlayType = "playUp",
		Vector3 lblPosition = new Vector3(), float lblDieTime = 1.5f)
	{
		var lbl = Instantiate(labelPrefab, lblPosition, Quaternion.identity);
		lbl.SetActive(true);
		lbl.name = "ShadingScoreTextGO";

		Destroy(lbl.transform.GetComponent<WLocalizationElement>());

		lbl.transform.GetChild(0).GetComponent<Text>().text = lblText;
		// The text colour depends only on whether lblColor is the all-zero default, which gives
		// red; any other value gives blue, not the colour that was passed.
		if (lblColor.ToString() == new Color32(0, 0, 0, 0).ToString())
		{
			lbl.transform.GetChild(0).GetComponent<Text>().color = Color.red;
		}
		else
		{
			lbl.transform.GetChild(0).GetComponent<Text>().color = Color.blue;
		}

		lbl.transform.GetChild(0).GetComponent<Text>().fontSize = lblFontSize;
		// Setting resizeTextMaxSize as well keeps best-fit text from growing past the requested
		// size.
		lbl.transform.GetChild(0).GetComponent<Text>().resizeTextMaxSize = lblFontSize;
		lbl.transform.SetParent(transform);
		lbl.transform.SetAsLastSibling();
		lbl.transform.localScale = new Vector3(1f, 1f, 1f);

		if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.PORTRAIT)
		{
			// Unlike PopScoreOnMatch3, which resets rotation, this label is turned 90 degrees in
			// portrait mode before the same axis swap.
			lbl.transform.Rotate(0f, 0f, 90f);

			var delta = Screen.width > Screen.height ? (float)Screen.width / Screen.height : (float)Screen.height / Screen.width;	
			lbl.transform.localPosition = new Vector3(lblPosition.y / delta, -lblPosition.x / delta, -2f);
			lbl.transform.localScale = new Vector3(0.65f, 0.65f, 1f);
		}
		else
		{
			lbl.transform.localPosition = new Vector3(lblPosition.x, lblPosition.y, -2f);
		}

		if (lblPlay)
		{
			lbl.transform.GetChild(0).GetComponent<Animator>().SetTrigger(lblPlayType);
		}

		Destroy(lbl, lblDieTime);
	}

	public void UpdateTimeInOfLevelInHud()
	{
		// NONE leaves both texts unchanged. DRAGONFLY and DESMOND show remaining counts instead of
		// time.
		switch(WMetaData.GetCurrentLevelType())
		{
			case LevelType.NONE:				
			break;

			case LevelType.DESTROY_ALL:
				timeText1.GetComponent<Text>().text = FloatSecondsToTimeFormat(tempTimeInLevel);
				timeText2.GetComponent<Text>().text = FloatSecondsToTimeFormat(tempTimeInLevel);
			break;

			case LevelType.TIMED:
				timeText1.GetComponent<Text>().text = FloatSecondsToTimeFormat(tempTimeInLevel);
				timeText2.GetComponent<Text>().text = FloatSecondsToTimeFormat(tempTimeInLevel);
			break;

			case LevelType.DRAGONFLY:				
				timeText1.GetComponent<Text>().text = WMain.Instance.dragonFlyLeftToCollect.ToString();
				timeText2.GetComponent<Text>().text = WMain.Instance.dragonFlyLeftToCollect.ToString();
			break;

			case LevelType.DESMOND:
				timeText1.GetComponent<Text>().text = WDesmond.Instance.GetNumerOfStandsLeft().ToString();
				timeText2.GetComponent<Text>().text = WDesmond.Instance.GetNumerOfStandsLeft().ToString();
			break;
		}
	}

	public string FloatSecondsToTimeFormat(float seconds)
	{
		double timeTemp = seconds;
		TimeSpan timeSpan = TimeSpan.FromSeconds(timeTemp);
		// Example: 75.4 s gives "1:15", 600 s gives "10:00", and 605 s gives "10:05". Fractions of
		// a second are dropped. Above an hour the hour is not printed, so 3725 s gives "02:05".
		// Negative input gives "0".
		if (timeTemp > 600d) return new DateTime(timeSpan.Ticks).ToString("mm:ss");
		if (timeTemp >= 0d) return new DateTime(timeSpan.Ticks).ToString("m:ss");
		return "0";
	}

	public void BoosterButtonClicked(int index)
	{
		// Index is 1 to 3. A pending first use skips the stock check, and the count is not reduced
		// here; BoosterCountersFix does that.
		if (((booster1FirstUse) && (index == 1)) || ((booster2FirstUse) && (index == 2)) || ((booster3FirstUse) && (index == 3)))
		{
			ActivateBoosterCancelButton(true);
			ActivateBooster(index);
			return;
		}

		WDebug.Log("Booster" + index + "ButtonClicked");
		if (WPlayer.GetPlayerBoostersNumber(index) > 0)
		{
			ActivateBoosterCancelButton(true);
			ActivateBooster(index);
		}
		else
		{
			// With no stock, the buy popup opens with the key "booster" followed by the index.
			WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBuyBoosters, "booster" + index);
		}
	}

	public void RefreshBoosterImages(int index)
	{
		// Always uses the positive sprite and shows the count from WPlayer.boosters, even when
		// that count is zero.
		boosterIndicators1[index - 1].GetComponent<Image>().sprite = BoosterIndicatorMoreThanZero;
		boosterIndicators1[index - 1].transform.GetChild(0).GetComponent<Text>().text = WPlayer.boosters[index - 1].ToString();
		boosterIndicators1[index - 1].transform.GetChild(0).gameObject.SetActive(true);
		boosterIndicators1[index - 1].transform.GetChild(1).gameObject.SetActive(false);
		boosterIndicators1[index - 1].transform.GetChild(2).gameObject.SetActive(false);

		boosterIndicators2[index - 1].GetComponent<Image>().sprite = BoosterIndicatorMoreThanZero;
		boosterIndicators2[index - 1].transform.GetChild(0).GetComponent<Text>().text = WPlayer.boosters[index - 1].ToString();
		boosterIndicators2[index - 1].transform.GetChild(0).gameObject.SetActive(true);
		boosterIndicators2[index - 1].transform.GetChild(1).gameObject.SetActive(false);
		boosterIndicators2[index - 1].transform.GetChild(2).gameObject.SetActive(false);
	}

	public void BoosterCountersFix(int index)
	{
		// The destroyed-ball statistic is recorded on every call, even when the player has no
		// stock left.
		switch (index)
		{
			case 1:
			WMain.Instance.stats.AddDestroyedBall(WBallType.light_ball);
			break;

			case 2:
			WMain.Instance.stats.AddDestroyedBall(WBallType.thunder_ball);
			break;

			case 3:
			WMain.Instance.stats.AddDestroyedBall(WBallType.fire_ball);
			break;
		}
		
		if( WPlayer.GetPlayerBoostersNumber(index) > 0 )
		{
			// Stock is not spent for booster 1 on level 37, booster 2 on level 19 or booster 3 on
			// level 28. Example: booster 2 on level 19 keeps its count, but booster 1 on level 19
			// is reduced.
			if ((WMetaData.currentLevel != 37 || index != 1) && (WMetaData.currentLevel != 19 || index != 2) && (WMetaData.currentLevel != 28 || index != 3))
			{
				WPlayer.UpdatePlayerBoosters(index, -1, WMetaData.currentLevel);
				// When the stock reaches zero, the indicator switches to the zero state; otherwise
				// only the count text is refreshed and child 2 is hidden.
				if (WPlayer.boosters[index - 1] == 0)
				{
					boosterIndicators1[index - 1].GetComponent<Image>().sprite = BoosterIndicatorZero;
					//1
					boosterIndicators1[index - 1].transform.GetChild(0).GetComponent<Text>().text = "0";
					boosterIndicators1[index - 1].transform.GetChild(0).gameObject.SetActive(false);
					boosterIndicators1[index - 1].transform.GetChild(1).gameObject.SetActive(true);
					boosterIndicators1[index - 1].transform.GetChild(2).gameObject.SetActive(false);
					//2
					boosterIndicators2[index - 1].GetComponent<Image>().sprite = BoosterIndicatorZero;
					boosterIndicators2[index - 1].transform.GetChild(0).GetComponent<Text>().text = "0";
					boosterIndicators2[index - 1].transform.GetChild(0).gameObject.SetActive(false);
					boosterIndicators2[index - 1].transform.GetChild(1).gameObject.SetActive(true);
					boosterIndicators2[index - 1].transform.GetChild(2).gameObject.SetActive(false);
				}
				else
				{
					//1
					boosterIndicators1[index - 1].transform.GetChild(0).GetComponent<Text>().text = WPlayer.boosters[index - 1].ToString();
					//2
					boosterIndicators2[index - 1].transform.GetChild(0).GetComponent<Text>().text = WPlayer.boosters[index - 1].ToString();
					//1
					boosterIndicators1[index - 1].transform.GetChild(2).gameObject.SetActive(false);
					//2
					boosterIndicators2[index - 1].transform.GetChild(2).gameObject.SetActive(false);
				}

			}
		}
	}

	public void ActivateBooster(int index)
	{
		// The ball type is saved before any booster changes the shooter's ball, so a cancel can
		// restore it.
		oldBallTypeForBoosters = WShooter.instance.currentBallToShoot.Type;

		switch (index)
		{
			case 1:
				WMain.Instance.CreateLightningBall();
				// Each booster sets SpecialBlock, which stops the level clock in Update.
				WMain.Instance.TimerInstance.SpecialBlock = true;
				break;

			case 2:
				WMain.Instance.CreateTuhnder();
				GameObject ball = Instantiate(thunderBallPrefab, WShooter.instance.currentBallToShootRoot);
				// The thunder ball object is tracked in listOfCreatedBoosters so a cancel can
				// destroy it.
				WMain.Instance.listOfCreatedBoosters.Add(ball);
				ball.transform.localPosition = new Vector3(0f, 0f, 0f);
				ball.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				WMain.Instance.TimerInstance.SpecialBlock = true;
				break;

			case 3:
				WMain.Instance.CreateBombBall();
				WMain.Instance.TimerInstance.SpecialBlock = true;
				break;
		}
	}

	public void ActivateBoosterCancelButton(bool active)
	{
		BoosterCancelBtn1.gameObject.SetActive(active);
		BoosterCancelBtn2.gameObject.SetActive(active);
	}

	public void CancelBoosterButtonClicked()
	{
		// A cancel restores the saved ball type, re-enables only unlocked booster buttons, and
		// destroys any booster objects created for the activation before handing control back
		// through WMain.SetGameFlowByPowerUpActive.
		WHUD.instance.ActivateBoosterCancelButton(false);
		WShooter.instance.currentBallToShoot.Type = oldBallTypeForBoosters;
		SetBoosterButtonsInteractable(true);

		if (WMain.Instance.listOfCreatedBoosters != null)
		{
			foreach (GameObject booster in WMain.Instance.listOfCreatedBoosters)
			{
				Destroy(booster);
			}
		}
		WMain.Instance.listOfCreatedBoosters.Clear();

		WMain.SetGameFlowByPowerUpActive();
	}

	/// <summary>
	/// Calling with no argument disables every booster button. Locked boosters stay disabled
	/// whatever value is passed.
	/// </summary>
	public void SetBoosterButtonsInteractable(bool interactable = false)
	{
		if (showBooster1)
		{
			boosterBtns[0].interactable = interactable;
			boosterBtns[3].interactable = interactable;
		}
		else
		{
			boosterBtns[0].interactable = false;
			boosterBtns[3].interactable = false;
		}

		if (showBooster2)
		{
			boosterBtns[1].interactable = interactable;
			boosterBtns[4].interactable = interactable;
		}
		else
		{
			boosterBtns[1].interactable = false;
			boosterBtns[4].interactable = false;
		}

		if (showBooster3)
		{
			boosterBtns[2].interactable = interactable;
			boosterBtns[5].interactable = interactable;
		}
		else
		{
			boosterBtns[2].interactable = false;
			boosterBtns[5].interactable = false;
		}
	}

	/// <summary>
	/// Pauses the game and counts the time down once per frame. Since Update skips the clock while
	/// paused, the level timer stands still too. A time of 0 or less unpauses on the first step
	/// without yielding a frame.
	/// </summary>
	public IEnumerator StopAllFor(float time)
	{
		WMain.isGamePaused = true;
		float myTime = time;
		while (true)
		{
			myTime -= Time.deltaTime;
			if(myTime > 0)
			{
				yield return null;
			}
			else
			{
				WMain.isGamePaused = false;
				yield break;
			}
		}
	}
}
