/*
 * Runs the level-map scene. Awake works out which map part to show from the last played level,
 * loads that part's background and addons, and collects the tagged level and switch buttons. It
 * then styles each button from level metadata and player scores, and places the player avatar and
 * friend markers. Start queues popups, rewards and dialogues through CheckMapBonuses and wires the
 * HUD buttons. Update refreshes the lives and gold text; when the screen orientation changes it
 * rescales the background and snaps the view. Static fields carry flags across scene reloads,
 * because LoadMapPart reloads this same scene after setting lastPlayedLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using System;
using UnityEngine.Events;


public class WSceneMap:WScene {
    /// <summary>
    /// Assigned in Awake only while it is still null, so a later map instance does not replace an
    /// existing reference.
    /// </summary>
    public static WSceneMap instance;
    public GameObject userImage;
    public Button buyLivesButton;
    public Button buyGoldButton;
    public Button buyGoldButtonImage;
    public Button sendLivesButton;
    /// <summary>
    /// Keyed by absolute level number, not by position within the part, so part 2's first key is
    /// mapLevelParts[1] + 1.
    /// </summary>
    public Dictionary<int,Button> buttonsMap; //za mapu trenutnog dela mape
    /// <summary>
    /// Switch buttons sorted by the number in their names; EnableMapSwithcButtons picks index 0 on
    /// part 1 and index 1 on any other part.
    /// </summary>
    public Button[] buttonsMapLoad;
    /// <summary>
    /// Read by fixed index in EnableLevelsForPlayer: 0–2 normal pin states, 3–5 hard pin states,
    /// 6–8 DESMOND pin states, 9–12 level-type icons, and 13–14 disabled sprites for special pin
    /// levels.
    /// </summary>
    public Sprite[] mapIconsButtons;
    public GameObject playerBox;
    public GameObject scrollRect;
    public GameObject friendBox;
    public RectTransform backgroundRect;
    public RectTransform mapCanvas;
    public GameObject livesMask;
    public Button settingsButton;
    public Button chaptersButton;
    public Button gardenButton;
    public Button questsButton;
    public GameObject settingsRoot;
    public GameObject chaptersRoot;
    public GameObject gardenRoot;
    public GameObject questsRoot;
    /// <summary>
    /// PlayerPrefs key holding the count shown on the new-chapters badge.
    /// </summary>
    private const string SHOW_NEW_CHAPTERS_NUMBER="ShowNewChaptersNumber";
    /// <summary>
    /// Start plays "BottomHUD_in" on index 1, so at least two animators must be assigned.
    /// </summary>
    public Animator [] hudAnimators ;

    /// <summary>
    /// Static so the chosen part survives the scene reload; GetMapPart(0) returns it.
    /// </summary>
    public static int currentMapPart=1;
    public static int lastMapPart=1;

    public static bool isMapFresh=true;

	public bool infinityLivesActive;
	public GameObject livesInfinity;
    public Text lives, timeLives, gold, fbName;
    public RectTransform viewPort;
    /// <summary>
    /// Most negative anchored x the background may take, set by CalculateBoundary; SnapTo clamps
    /// scroll targets to it.
    /// </summary>
    public float boundary;

    public static bool userDataLoaded;
    /// <summary>
    /// -1 means unset; GetLastPlayedLevel then seeds it from the completed-level count, and
    /// LoadMapPart overwrites it to steer the next Awake to a chosen part.
    /// </summary>
    public static int lastPlayedLevel=-1;
    public static int pressedButton;
    /// <summary>
    /// Read and cleared once in LoadMapBackgroundAndAddons, making that load show the part before
    /// the one the last played level falls in.
    /// </summary>
    public static bool decreaseCurrentMapPart;
    public static bool playGardenAvailableAnimation = false;
    public static bool playQuestsAvailableAnimation = false;
    public static bool shouldGardenButtonBeHidden = true;
    public static bool shouldQuestsButtonBeHidden = true;
    public static bool shouldSendLivesButtonBeHidden=false;
    /// <summary>
    /// A non-empty value makes CheckRewards open the claim popup once, after which it and
    /// rewardAmount are reset.
    /// </summary>
    public static string rewardToClaim = string.Empty;
    public static int rewardAmount = 0;
    public static bool alreadyShowedFirstDialogueEver=false;
    /// <summary>
    /// Horizontal offset added to the four HUD button roots in SetButtons: 150 by default, 75 once
    /// the garden shows at 10 completed levels, and 0 once quests unlock.
    /// </summary>
    public static int translateButtons = 150;

    public static bool givePotion;

    public static bool showRatePopup=false;
    public static bool showViolaMasterPopup=false;

    public static bool showGardenButtonInfo=false;

    /// <summary>
    /// True while CheckRewards is in progress; CheckMapBonuses yields frame by frame until it is
    /// false.
    /// </summary>
    private bool isInCheckRewards = false;
    public Text gardenStarsText;

    private int numOfLevels;

    WSceneController.ScreenOrientationState currState;

    GameObject currentLevel;

    /// <summary>
    /// Set by SetPlayerToCurrentLevel; the next SetScreenToCurrentLevel consumes it to center on
    /// the target instead of keeping the current scroll.
    /// </summary>
    private bool playerSet, moveMap;
    public static bool firstEnterInMap;

    public GameObject NewChaptersAvailable;
    public GameObject CompletedQuestsIndicator;

    public static bool mapRectIsDraging;

    public GameObject completedGardenUpgradesIndicator;

    #region show
    /// <summary>
    /// Turns the indicator on only when the stored upgrade end time is in the past, and does not
    /// turn it off here; the badge text is set to 1 either way.
    /// </summary>
    public void ShowCompletedGardenUpgradesFlag()
    {
        DateTime endDate = WGarden.GetUpgradeEndDate();
        if (DateTime.Now > endDate)
        {
            completedGardenUpgradesIndicator.SetActive(DateTime.Now > endDate);
        }

        completedGardenUpgradesIndicator.transform.GetChild(0).GetComponent<Text>().text = 1.ToString();
    }
    /// <summary>
    /// A stored count of 0 hides the badge; any other count is shown as its number.
    /// </summary>
    public void ShowNewChaptersFlag()
    {
        int showChapter= GetShowNewChaptersNumber();

        NewChaptersAvailable.SetActive(showChapter != 0);
        NewChaptersAvailable.transform.GetChild(0).GetComponent<Text>().text =showChapter.ToString();
    }

    public static void SetShowNewChaptersFlag(int number)
    {
        PlayerPrefs.SetInt(SHOW_NEW_CHAPTERS_NUMBER,number);
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so before any write the badge stays hidden.
    /// </summary>
    public static int GetShowNewChaptersNumber()
    {
        return PlayerPrefs.GetInt(SHOW_NEW_CHAPTERS_NUMBER);
    }

    /// <summary>
    /// A read-modify-write through PlayerPrefs, so each call raises the stored badge count by one.
    /// </summary>
    public static void IncrementShowNewChapters()
    {
        int show = GetShowNewChaptersNumber();
        show++;
        SetShowNewChaptersFlag(show);
    }

    public void ShowCompletedQuestFlag()
    {
        int numOfCompletedQuests=GetCompletedQuestsNumber();

        CompletedQuestsIndicator.SetActive(numOfCompletedQuests != 0);
        CompletedQuestsIndicator.transform.GetChild(0).GetComponent<Text>().text = numOfCompletedQuests.ToString();
    }

    /// <summary>
    /// Counts completed quests among the first three entries only, so WPlayer.quests must be
    /// non-null with at least three items; Awake fills it first when it is null.
    /// </summary>
    public static int GetCompletedQuestsNumber()
    {
        int numOfCompletedQuests = 0;

        for (int i = 0; i < 3; i++)
        {
            if (WPlayer.quests[i].isCompleted)
                numOfCompletedQuests++;
        }
        return numOfCompletedQuests;
    }


//-------------------------------------------------------------------------
// Set where the SnapTo targets based on the scroll values
//-------------------------------------------------------------------------
    public void SetScreenToCurrentLevel() {

        // The first call after SetPlayerToCurrentLevel passes xCord 0 so SnapTo centers on the
        // target. Later calls, made on orientation changes, pass the current anchored x so the
        // scroll is kept and only clamped to the new boundary. A current x of exactly 0 counts as
        // no x, so the view recenters.
        if (playerSet) {
            playerSet = false;

            // When the shown part is not the part of the player's progress, the avatar's button is
            // not here, so the part's first level button is used as the target.
            if (currentMapPart == GetMapPart(WPlayer.GetLevelScores().Count))
            {
                SnapTo(currentLevel.transform.GetComponent<RectTransform>(), false, 0);
            }
            else
            {
                 SnapTo(buttonsMap[WGameSettings.mapLevelParts[currentMapPart - 1] + 1].transform.GetComponent<RectTransform>(), false, backgroundRect.anchoredPosition.x);
            }
        } else {

            if (currentMapPart == GetMapPart(WPlayer.GetLevelScores().Count))
            {
                SnapTo(currentLevel.transform.GetComponent<RectTransform>(), false, backgroundRect.anchoredPosition.x);
            }
            else
            {
                SnapTo(buttonsMap[WGameSettings.mapLevelParts[currentMapPart - 1] + 1].transform.GetComponent<RectTransform>(), false,backgroundRect.anchoredPosition.x);
            }
        }
    }

    #endregion
    /// <summary>
    /// Step order matters. LoadMapBackgroundAndAddons sets currentMapPart and loads level data.
    /// FindAllLevelButtons needs that part to number the buttons. Styling, switch buttons, avatar
    /// and friend markers all read buttonsMap.
    /// </summary>
    void Awake()
    {

        WSingletonePopupController.Instance.HideAllPopups();
        WMain.isGamePaused = false;
        currState = WSceneController.ScreenOrientationState.NONE;
        playerSet = false;
        moveMap = false;

        if (instance == null)
        {
            instance = this;
        }
        LoadMapBackgroundAndAddons();
        SetFakeFriends();
        FindAllLevelButtons();

        EnableLevelsForPlayer();
        EnableMapSwithcButtons();

        StartCoroutine(CheckTimeOfLivesCoroutine());
		StartCoroutine (FbCoroutine ());

        WDebug.Log("GetFBFriendsUsingAppList");
        foreach (var friend in WPlayer.listFBFriendsUsingApp)
        {
            WDebug.Log("friend id = " + friend.Value.fbID+", name = "+friend.Value.fbName);
        }

        // Friend levels are requested for a part only when the player is logged in and the part is
        // not yet listed in loadedSegmentsForFriendsLevels.
        if (WSingletoneFacebook.Instance.IsFbLoggedIn() && !WPlayer.loadedSegmentsForFriendsLevels.Contains(currentMapPart))
        {
            WDebug.Log("nisu ucitani leveli prijatelja za segment "+currentMapPart);
            WDBWebService.Instance.WGetFriendsLevels(currentMapPart);
        }

        SetPlayerToCurrentLevel();
        SetFriendsToLevels();
        ShowNewChaptersFlag();

        // The portal animation plays while the garden has no upgrades and the player has completed
        // at least 12 levels.
        if (WPlayer.garden.totalUpgrades == 0 && WPlayer.GetLevelScores().Count >= 12)
        {
            WDialogueManager.Instance.PlayPortalGardenAvailableAnimation();
        }

        ShowCompletedGardenUpgradesFlag();

        // From 10 completed levels the garden button shows, and the HUD buttons shift by 75
        // instead of 150.
        if (WPlayer.GetLevelScores().Count >= 10)
        {
            translateButtons = 75;
            shouldGardenButtonBeHidden = false;
        }

        // Send-lives is hidden below 12 completed levels, without internet, or when the player is
        // not logged in to Facebook; Start applies this flag.
        if (WPlayer.GetLevelScores().Count < 12 || !WUtil.CheckInternetConnectivity() || !WSingletoneFacebook.Instance.IsFbLoggedIn())
        {
            shouldSendLivesButtonBeHidden=true;
        }

        // Quests unlock at exactly 20 levels once the unlock animation has finished, or at 20 or
        // more when no quests animation is pending; the badge then needs quests loaded, so they
        // are fetched if null.
        if (((WPlayer.GetLevelScores().Count == 20) && WDialogueManager.isQuestsUnlockedAnimationCompleted) || (WPlayer.GetLevelScores().Count >= 20 && !playQuestsAvailableAnimation))
        {
            shouldGardenButtonBeHidden = false;
            shouldQuestsButtonBeHidden = false;
            translateButtons = 0;

            if (WPlayer.quests == null)
            {
                WPlayer.quests = WQuests.Instance.GetQuestList();
            }
            ShowCompletedQuestFlag();
        }

        if (WMetaData.levelPlayedinSession)
        {
            WSingletoneAudioController.Instance.PlayMusic("musicMapSecond");
        }

    }

	/// <summary>
	/// StartCoroutine runs CheckMapBonuses at once up to its first yield, so popups queued there
	/// open before SetButtons and CheckPopupOpening run below.
	/// </summary>
	void Start () {
        
        StartCoroutine(CheckMapBonuses());

        SetButtons();

        if (shouldSendLivesButtonBeHidden)
            sendLivesButton.gameObject.SetActive(false);

        CheckPopupOpening();

        // Index 1 must hold the bottom HUD animator; CheckIfMapIsFresh may then disable every HUD
        // animator after a part switch.
        hudAnimators[1].Play("BottomHUD_in");
        firstEnterInMap = true;
        WDebug.Log("WPlayer: "+WPlayer.toString());
        userDataLoaded=true;

        CheckIfMapIsFresh();
	}

    /// <summary>
    /// Each flag opens its popup once and is cleared so a later scene load does not show it again.
    /// </summary>
    public void CheckPopupOpening()
    {
        if (showRatePopup)
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupRate);
            showRatePopup = false;
        }

        if (showViolaMasterPopup)
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupViolaMaster,WLocalization.Get("marble_master"), WLocalization.Get("marble_master_text"));
            showViolaMasterPopup = false;
        }
    }

    private void OpenGarden()
    {
       WSceneLoading.LoadScene("SceneGarden");
    }

    /// <summary>
    /// The star counter wraps every 15: with 17 stars collected it reads "2/15".
    /// </summary>
    public void CheckRewards()
    {
        isInCheckRewards=true;

        gardenStarsText.GetComponent<Text>().text = (WPlayer.starsCollected % 15).ToString() + "/" + 15.ToString();

        // The first-time 15 star reward builds the garden path, which follows the portal's first
        // level (WGarden.elementUpgradeOrder), so it waits for that. It applies only while the path
        // is at level 0 and it has not been given before. givePotion forces a potion popup for
        // other reasons.
        bool firstStarsReward = WPlayer.starsCollected >= 15 && WPlayer.starsCollected < 20 && WPlayer.garden.gardenElements["portal"].level > 0;
        if ((firstStarsReward && WPlayer.garden.gardenElements["path"].level == 0 && !WSceneGarden.isFirstStarsCollected) ||givePotion)
        {
            Action action=null;

            // Only the first-stars case sets the potion amount and marks the reward as given. It
            // also passes OpenGarden as the popup action, so closing the popup loads the garden
            // scene; otherwise potions are added directly.
            if (firstStarsReward)
            {
                WGameSettings.addedPotions = 1000;
                WSceneGarden.isFirstStarsCollected = true;
                action= OpenGarden;
            }
            else
            {
                WPlayer.AddPlayerPotions();
            }


            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupGetPotion, WPopupGetPotion.CauseOfOpening.STARS,action);
            givePotion = false;
            return;
        }

        // The claim popup is reached only when the potion branch above did not return.
        if (rewardToClaim != string.Empty)
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupClaimReward,rewardToClaim, rewardAmount);
            rewardToClaim = string.Empty;
            rewardAmount = 0;
        }

        isInCheckRewards = false;
    }

    public void ShowGardenButtonInfo(bool active)
    {
        showGardenButtonInfo=active;
    }

    /// <summary>
    /// Runs the map's queued events in a fixed order: garden info, rewards, rate popup, quests
    /// animation, then the start dialogue. Each later step waits for the earlier one through the
    /// yields.
    /// </summary>
    IEnumerator CheckMapBonuses()
    {
        if (showGardenButtonInfo)
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupGardenButtonInfo, "garden_unlocked_info_text2");
        }

        if (playQuestsAvailableAnimation && givePotion)
        {
            translateButtons = 0;
        }

        CheckRewards();
        // Waits frame by frame until CheckRewards has cleared its in-progress flag.
        while (isInCheckRewards)
        {
            yield return null;
        }

        if (showRatePopup)
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupRate);
            showRatePopup = false;
        }

        // Holds the quests animation and dialogue back until the rate popup has closed.
        while (WSingletonePopupController.Instance.IsPopupOpened(WSingletonePopupController.PopupType.PopupRate))
        {
            yield return null;
        }

        if (playQuestsAvailableAnimation)
        {
            WPlayer.quests = WQuests.Instance.GetQuestList();
            WDialogueManager.Instance.PlayQuestsAvailableAnimation();
            playQuestsAvailableAnimation = false;
            translateButtons = 0;

            yield return new WaitForSeconds(WDialogueManager.Instance.getLengthOfQuestsAvailableAnimation());
        }

        // A player with no completed levels gets the opening dialogue unless it was already shown;
        // it counts as shown only when played on part 1.
        if (WPlayer.GetLevelScores().Count == 0 && !alreadyShowedFirstDialogueEver)
        {
            WPlayer.showDialogueStart=true;
        }

        if (WPlayer.showDialogueStart)
        {
            WDialogueManager.Instance.StartDialogue(currentMapPart, WDialogueManager.DialogueType.StartMapDialogue);
            if (currentMapPart==1)
            {
                alreadyShowedFirstDialogueEver=true;
            }
            WPlayer.showDialogueStart = false;
        }
	}

    /// <summary>
    /// The offset is added to the current local positions, so each scene load applies it once to
    /// fresh objects.
    /// </summary>
    private void SetButtons()
    {
        gardenRoot.transform.localPosition += new Vector3(translateButtons, 0, 0);
        settingsRoot.transform.localPosition += new Vector3(translateButtons, 0, 0);
        chaptersRoot.transform.localPosition += new Vector3(translateButtons, 0, 0);
        questsRoot.transform.localPosition += new Vector3(translateButtons, 0, 0);


        if (!shouldGardenButtonBeHidden)
        {
            // While dialogue step 2 is running the garden root stays hidden even though the button
            // is unlocked.
            if (WDialogueManager.Instance.isInDialogue && WDialogueManager.Instance.indexOFDialogue == 2)
            {
                gardenRoot.gameObject.SetActive(false);
            }
            else
            {
                gardenRoot.gameObject.SetActive(true);
            }
            gardenButton.interactable = true;

            // Child 2 of the garden button shows above 12 completed levels, or at exactly 12 once
            // the garden scene has been visited.
            if (WPlayer.GetLevelScores().Count < 12 || (WPlayer.GetLevelScores().Count == 12 && !WSceneGarden.alreadyBeenHere))
            {
                gardenButton.transform.GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                gardenButton.transform.GetChild(2).gameObject.SetActive(true);
            }
        }
        else
        {
            gardenRoot.gameObject.SetActive(false);
        }

        if (!shouldQuestsButtonBeHidden)
        {
            questsRoot.gameObject.SetActive(true);
            questsButton.interactable = true;
        }

        else
        {
            questsRoot.gameObject.SetActive(false);
        }

        

        // Listeners are added on every Start; each map load creates new button objects, so they do
        // not pile up across reloads.
        UnityAction buttonsSetting = delegate
        {
            
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupSettings);

        };
        settingsButton.onClick.AddListener(buttonsSetting);

        UnityAction buttonsChapters = delegate
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupChapters);
            
        };
        chaptersButton.onClick.AddListener(buttonsChapters);

        UnityAction buttonsBuy = delegate
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBuyGold, "Map");
        };
        buyGoldButton.onClick.AddListener(buttonsBuy);
        
		buyGoldButtonImage.onClick.AddListener(buttonsBuy);

        UnityAction buttonsGarden = delegate
        {
            if (WPlayer.GetLevelScores().Count < 12)
            {
                WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupGardenButtonInfo, "garden_unlocked_info_text");
            }
            else
            {
                WSceneLoading.LoadScene("SceneGarden");
            }
            
        };
        gardenButton.onClick.AddListener(buttonsGarden);

		UnityAction buffaloButton = delegate {
			WSingletonePopupController.Instance.ShowPopup (WSingletonePopupController.PopupType.PopupMoreLives);
		};
		buyLivesButton.onClick.AddListener (buffaloButton);

		UnityAction Heartbutton = delegate {
            if (WPlayer.listFBAsksFromFriends.Count > 0)
            {
                WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupSendLives, WPopupSendLives.SendLivesState.AnswerAsks);
            }
            else
            {
			WSingletonePopupController.Instance.ShowPopup (WSingletonePopupController.PopupType.PopupSendLives,WPopupSendLives.SendLivesState.SendLives);
            }
		};
		sendLivesButton.onClick.AddListener (Heartbutton);

        // The quests click handler is attached only from 19 completed levels; below that the
        // button has no listener from here.
        if (WPlayer.GetLevelScores().Count >= 19)
        {
            UnityAction buttonsQuests = delegate
            {
                WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupQuests);
            };
            questsButton.onClick.AddListener(buttonsQuests);
            questsButton.interactable = true;
        }

        
    }

    /// <summary>
    /// isMapFresh is cleared when a switch button is clicked before the reload. On that next load
    /// the HUD animators are disabled so their intro does not play, and the flag is restored.
    /// </summary>
    private void CheckIfMapIsFresh()
    {
        if (!isMapFresh)
        {
            for (int i = 0; i < hudAnimators.Length; i++)
            {
                hudAnimators[i].enabled = false;
            }
            isMapFresh = true;
        }
    }

	/// <summary>
	/// Text and life fill are rewritten every frame; layout work runs only when the orientation
	/// state changes.
	/// </summary>
	void Update ()
	{
        fbName.text = WPlayer.myFBUser.fbName;
        lives.text = WPlayer.GetPlayerLives().ToString();
        gold.text = WPlayer.GetPlayerGold().ToString();
		// Fill fraction out of five lives: 3 lives gives 0.6.
		livesMask.transform.GetComponent<Image> ().fillAmount= WPlayer.GetPlayerLives () / 5f;

        var newState = WSceneController.Instance.GetState();
        // Awake sets currState to NONE, so the first Update always takes this branch and performs
        // the initial centering snap.
        if (currState != newState) {
            currState = newState;
            OnChangeState(currState);
            boundary = CalculateBoundary(currState);

            SetScreenToCurrentLevel();
        }
	}

    public void ShowGardenButtonFunction()
    {
        if (WDialogueManager.Instance.isInDialogue && WDialogueManager.Instance.indexOFDialogue == 2)
        {
            gardenRoot.gameObject.SetActive(false);
        }
        else
        {
            gardenRoot.gameObject.SetActive(true);
        }


        gardenButton.interactable = true;

        if (WPlayer.GetLevelScores().Count < 12 || (WPlayer.GetLevelScores().Count == 12 && !WSceneGarden.alreadyBeenHere))
        {
            gardenButton.transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            gardenButton.transform.GetChild(2).gameObject.SetActive(true);
        }

        shouldGardenButtonBeHidden = false;
    }

    public void ShowQuestsButtonFunction()
    {
        questsRoot.gameObject.SetActive(true);
        questsButton.interactable = true;
        translateButtons = 0;
        shouldQuestsButtonBeHidden = false;
    }

	/// <summary>
	/// Computes how far left the background may scroll: the negative of its scaled width minus the
	/// viewport width. Any state other than landscape or portrait returns 0.
	/// </summary>
	private float CalculateBoundary(WSceneController.ScreenOrientationState state) {
		//this will force the layout rebuild which is
		//necessary to have correct values for the mapCanvas size
                Canvas.ForceUpdateCanvases();

                scrollRect.GetComponent<ScrollRect>().velocity += new Vector2(-5f, 0f);

		Canvas.ForceUpdateCanvases();

        float B = 0;
        RectTransform scrollRectTransform = scrollRect.GetComponent<RectTransform>();
        WDebug.Log("CalculateBoundary!  mapCanvas.rect.width = " + scrollRectTransform.rect.width);
        // Example: a 3000-wide background in an 800-wide viewport gives -2200 in landscape and
        // -(2400 - 800) = -1600 in portrait. The 0.8 factor matches the portrait scale set in
        // OnChangeState.
        if (state == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            WDebug.Log("backgroundRect.rect.width = " + backgroundRect.rect.width);
            WDebug.Log("mapCanvas.rect.width = " + scrollRectTransform.rect.width);

            B = -(backgroundRect.rect.width * 1 - scrollRectTransform.rect.width);
            WDebug.Log("boundary = " + B);
        }
        else if (state == WSceneController.ScreenOrientationState.PORTRAIT)
        {
            WDebug.Log("backgroundRect.rect.width = " + backgroundRect.rect.width);
            WDebug.Log("mapCanvas.rect.width = " + scrollRectTransform.rect.width);

            B = -(backgroundRect.rect.width * 0.8f - scrollRectTransform.rect.width);
            WDebug.Log("boundary = " + B);
        }
        return B;
	}

	/// <summary>
	/// Portrait shrinks the background to 0.8, which is why CalculateBoundary and SnapTo multiply
	/// widths and positions by 0.8 in that state.
	/// </summary>
	private void OnChangeState(WSceneController.ScreenOrientationState state) {
		if (state == WSceneController.ScreenOrientationState.LANDSCAPE) {
			backgroundRect.localScale = new Vector3 (1, 1, 1);
		} else if (state == WSceneController.ScreenOrientationState.PORTRAIT) {
			backgroundRect.localScale = new Vector3 (.8f, .8f, 1);
		}
	}

	/// <summary>
	/// Polls lives once per second for as long as the scene object lives.
	/// </summary>
	IEnumerator CheckTimeOfLivesCoroutine() {
		while(true) {
			CheckTimeOfLives ();
			yield return new WaitForSeconds(1);
		}
	}



    //--------------------------------provera za vreme zivota 

	public void CheckTimeOfLives()
	{
        if (WPlayer.InfinityLivesPlayON())
		{
			infinityLivesActive=true;
            buyLivesButton.gameObject.SetActive(false);

            timeLives.text= WPlayer.InfinityLivesTimeLeftString();
            lives.gameObject.SetActive(false);
			livesInfinity.gameObject.SetActive(true);
		}
		else
		{
			infinityLivesActive=false;
			lives.gameObject.SetActive(true);
			livesInfinity.gameObject.SetActive (false);

			TimeSpan span = DateTime.Now.Subtract (DateTime.Parse (WPlayer.last5LivesTime));
			double seconds = span.TotalSeconds;
			// Each whole interval elapsed since last5LivesTime grants one life and moves that
			// stamp forward by one interval, stopping at 5 lives. With 2.5 intervals elapsed and 2
			// lives, two lives are added and half an interval remains.
			while (seconds > WUtil.SECONDS_IN_30MIN && WPlayer.GetPlayerLives () < 5) {
				seconds -= WUtil.SECONDS_IN_30MIN;
				WPlayer.last5LivesTime = DateTime.Parse (WPlayer.last5LivesTime).AddSeconds (WUtil.SECONDS_IN_30MIN).ToString ();
                WPlayer.AddPlayerLives(1, "time");
			}
			// The countdown shows the time left in the current interval, formatted as minutes and
			// seconds of a DateTime built from the span's ticks.
			if (WPlayer.GetPlayerLives () < 5) {
				TimeSpan span5Lives = TimeSpan.FromSeconds (WUtil.SECONDS_IN_30MIN - seconds);
				timeLives.text = new DateTime (span5Lives.Ticks).ToString("mm:ss");

				// Time until lives are full: the rest of the current interval plus one whole
				// interval for each further life missing. At 3 lives with 10 minutes left on a
				// 30-minute interval, that is 10 + 30 = 40 minutes.
				WGameSettings.livesNotificationTime = span5Lives.TotalSeconds+WUtil.SECONDS_IN_30MIN*(5-1-WPlayer.GetPlayerLives());

			}
			else
			{
                timeLives.text = WLocalization.Get("lives_full");

				WGameSettings.livesNotificationTime =0;
			}

            // Buy-lives shows at 1–4 lives only when logged in to Facebook and online, and at 0
            // lives whenever online; full lives hide it.
            if (WPlayer.GetPlayerLives() < 5 && WPlayer.GetPlayerLives()>0 && WSingletoneFacebook.Instance.IsFbLoggedIn() && WUtil.CheckInternetConnectivity())
            {
                buyLivesButton.gameObject.SetActive(true);
            }
            else if (WPlayer.GetPlayerLives() == 0 && WUtil.CheckInternetConnectivity())
            {
                buyLivesButton.gameObject.SetActive(true);
            }
            else
            {
                buyLivesButton.gameObject.SetActive(false);
            }
		}
	}

	public void BtnShowMoreLivesPopup()
	{
		WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupMoreLives);
	}

	public void BtnSendLivesPopup()
	{
        if (WPlayer.listFBAsksFromFriends.Count > 0)
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupSendLives, WPopupSendLives.SendLivesState.AnswerAsks);
        }
        else
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupSendLives, WPopupSendLives.SendLivesState.SendLives);
        }
	}

    public void OpenPopup()
    {
        WSingletoneFacebook.Instance.testCorutine();
    }

    public void GoToPlayScene()
    {       
        WSceneLoading.LoadScene("ScenePlay");
    }

    public void BlueButton()
    {
    }

    public void PurpleButton()
    {
    }

    public void ConnectToFacebook()
    {
        WSingletoneFacebook.Instance.CallFBLogIn();
    }

    public void LogoutFromFacebook()
    {
        WSingletoneFacebook.Instance.CallFBLogOut();
    }

	/// <summary>
	/// Checks every second and ends after the first check that finds the player logged in, so
	/// player data is requested once per login seen here.
	/// </summary>
	IEnumerator FbCoroutine()
	{
		do
		{
			CheckFbLogin ();
			yield return new WaitForSeconds(1);
		}
		while (!WSingletoneFacebook.Instance.IsFbLoggedIn());
		
	}

	public void CheckFbLogin()
	{
        if (WSingletoneFacebook.Instance.IsFbLoggedIn())
		{
            WDBWebService.Instance.WGetFBPlayerData();
            StopCoroutine(FbCoroutine());
		}
	}

    /// <summary>
    /// Maps a completed-level count to a 1-based map part by scanning the boundaries downward from
    /// the second-to-last one. If mapLevelParts held 0, 30, 60, 90, then 45 gives part 2 and 30
    /// also gives part 2. Passing 0 returns currentMapPart, and no matching boundary gives 1.
    /// </summary>
    public static int GetMapPart(int level=0)
    {
        int mapPart=1;
        if (level == 0)
        {
            mapPart = currentMapPart;
        }
        else
        {
            int playedLevel = level;
            WDebug.Log("playedLevel = " + playedLevel);
            for (int i = WGameSettings.mapLevelParts.Count-2; i >= 0; i--)
            {
                if (playedLevel >= WGameSettings.mapLevelParts[i])
                {
                    WDebug.Log("playedLevel >= WGameSettings.mapLevelParts[i] = "+playedLevel+" >= "+WGameSettings.mapLevelParts[i]);
                    mapPart = i+1;
                    WDebug.Log("mapPart = " + mapPart); break;
                }
            }
        }
        return mapPart;
    }

    /// <summary>
    /// Chooses the part to show, loads its level data, and instantiates its addons and background
    /// prefabs under backgroundRect. Each is moved to first sibling, so the background ends up
    /// first and the addons second, both behind the level buttons.
    /// </summary>
    private void LoadMapBackgroundAndAddons()
    {
        if (decreaseCurrentMapPart)
        {
            // One part before the last played level's part; a result of 0 would ask for a part
            // before the first.
            currentMapPart = GetMapPart(GetLastPlayedLevel())-1;
            decreaseCurrentMapPart = false;
        }
        else
        {
            currentMapPart = GetMapPart(GetLastPlayedLevel());
        }
        lastMapPart = GetMapPart(WPlayer.GetLevelScores().Count);
        WMetaData.SetAllLevelsData(WMetaData.DeserializeLevelsDataFromJSON(currentMapPart));
        // Prefabs are found by part number, such as MapAddons2 and MapBkg2 for part 2; a missing
        // resource leaves Instantiate without an object.
        GameObject mapAddons  = Instantiate(Resources.Load<GameObject>("MapParts/Addons/MapAddons"+currentMapPart));
        mapAddons.transform.SetParent(backgroundRect.transform);
        mapAddons.transform.localScale = Vector3.one;
        mapAddons.transform.localPosition = Vector3.zero;
        mapAddons.transform.SetAsFirstSibling();
        mapAddons.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);

        GameObject mapBkg = Instantiate(Resources.Load<GameObject>("MapParts/Bkg/MapBkg"+currentMapPart));
        mapBkg.transform.SetParent(backgroundRect.transform);
        mapBkg.transform.localScale = Vector3.one;
        mapBkg.transform.localPosition = Vector3.zero;
        mapBkg.transform.SetAsFirstSibling();
        mapBkg.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);

        // The background width comes from the loaded prefab and the height is kept.
        // CalculateBoundary and SnapTo read this width.
        backgroundRect.sizeDelta = new Vector2(mapBkg.transform.GetComponent<RectTransform>().rect.width ,backgroundRect.transform.GetComponent<RectTransform>().rect.height);
    }

    /// <summary>
    /// Lazily seeds the static from the completed-level count. A player who has completed every
    /// level is treated as being on the last one, so 90 of 90 returns 89.
    /// </summary>
    public int GetLastPlayedLevel()
    {
        WDebug.Log("GetLastPlayedLevel");
        if (lastPlayedLevel == -1)
        {
            WDebug.Log("lastPlayedLevel = " + lastPlayedLevel);
            lastPlayedLevel = WPlayer.GetLevelScores().Count;
            WDebug.Log("lastPlayedLevel2 = " + lastPlayedLevel);
        }
        int resultLastPlayedLevel = lastPlayedLevel;

        if (resultLastPlayedLevel == WMetaData.GetNumberOfAllLevels())
        {
            resultLastPlayedLevel--;
            WDebug.Log("resultLastPlayedLevel = " + resultLastPlayedLevel);
        }
        return resultLastPlayedLevel;
    }

    /// <summary>
    /// Gives each fake friend random scores for every level in the current chapter. A friend is
    /// filled only when it has no score yet for the chapter's start level.
    /// </summary>
    private void SetFakeFriends()
    {
        Chapter chapter = WPlayer.GetChapters()[currentMapPart];

        int startLevel = chapter.startLevel;
        int endLevel = chapter.endLevel;

        foreach (var friend in WPlayer.fakeFriends)
        {
            if (!friend.levelsScores.ContainsKey(chapter.startLevel))
            {
                for (int i = startLevel; i <= endLevel; i++)
                {
                    int maxStars = WMetaData.allLevels[i].scoreStars[2];
                    int minStars = WMetaData.allLevels[i].scoreStars[1];
                    // Range with ints excludes the upper value, so with star thresholds 1000 and
                    // 2000 a score falls in 1000–2299.
                    int randStars = UnityEngine.Random.Range(minStars, (int)(maxStars * 1.15f));

                    friend.levelsScores.Add(i, randStars);
                }
            }
        }
    }

    #region mapPart
    /// <summary>
    /// A first pass picks each pin's sprite set by level type and hardness. A second pass unlocks
    /// pins and shows type icons and stars from the player's scores.
    /// </summary>
    public void EnableLevelsForPlayer()
    {
        Dictionary<int, LevelStats> levelsOfUser = WPlayer.GetLevelScores();
        Dictionary<int,LevelData> levelsData = WMetaData.GetAllLevelsData();

        foreach (KeyValuePair<int,Button> entry in buttonsMap)
        {
            if (WMetaData.allLevels[entry.Key].levelType == LevelType.DESMOND)
            {
                entry.Value.gameObject.GetComponent<Image> ().sprite = mapIconsButtons [6];
                SpriteState spriteState = new SpriteState ();
                spriteState.pressedSprite = mapIconsButtons[7];
                spriteState.disabledSprite=mapIconsButtons[8];
                entry.Value.spriteState = spriteState;
            }
            else if (WMetaData.allLevels[entry.Key].hardLevel)
            {
                entry.Value.gameObject.GetComponent<Image> ().sprite = mapIconsButtons [3];
                SpriteState spriteState = new SpriteState ();
                spriteState.pressedSprite = mapIconsButtons[4];
                if (WGameSettings.specialPinLevels.Contains(entry.Key))
                {
                    spriteState.disabledSprite=mapIconsButtons[14];
                }
                else
                {
                    spriteState.disabledSprite=mapIconsButtons[5];
                }
                entry.Value.spriteState = spriteState;
            }
            else
            {
                entry.Value.gameObject.GetComponent<Image>().sprite = mapIconsButtons[0];
                SpriteState spriteState = new SpriteState();
                spriteState.pressedSprite = mapIconsButtons[1];
                if (WGameSettings.specialPinLevels.Contains(entry.Key))
                {
                    spriteState.disabledSprite=mapIconsButtons[13];
                }
                else
                {
                    spriteState.disabledSprite = mapIconsButtons[2];
                }
                entry.Value.spriteState = spriteState;
            }
        }
        Debug.Log("levelsOfUser = " + levelsOfUser);
        // A level is unlocked when the level before it has a score, or when it is level 1; locked
        // pins keep their disabled sprite.
        foreach (KeyValuePair<int,Button> entry in buttonsMap)
        {
            int levelInt=entry.Key;
            if (levelInt == 1)
            {
                buttonsMap[1].interactable = true;
            }
            if (levelsOfUser.ContainsKey(levelInt-1) || levelInt == 1)
            {
                Button buttonEntry = entry.Value;//levelui koji su uradjeni ili 1
                buttonEntry.interactable = true;
                buttonEntry.transform.GetChild(8).gameObject.SetActive(true);
                buttonEntry.transform.GetChild(7).gameObject.SetActive(true);// za brojeve
                switch (WMetaData.allLevels[entry.Key].levelType)
                {
                    case LevelType.DESTROY_ALL:
                        buttonEntry.transform.GetChild(8).GetComponent<Image>().sprite = mapIconsButtons[9];
                        break;
                    case LevelType.TIMED:
                        buttonEntry.transform.GetChild(8).GetComponent<Image>().sprite = mapIconsButtons[10];
                        break;
                    case LevelType.DESMOND:
                        buttonEntry.transform.GetChild(8).GetComponent<Image>().sprite = mapIconsButtons[11];
                        // The DESMOND type icon is moved down and enlarged, and the number below
                        // it is lowered, each time this runs for that pin.
                        buttonEntry.transform.GetChild(8).localPosition += new Vector3(0, -10, 0);// da bi bila na sredini jer veci sprite
                        buttonEntry.transform.GetChild(8).localScale += new Vector3(.3f, .3f, 0);
                        buttonEntry.transform.GetChild(7).localPosition += new Vector3(0, -5, 0); //da bude ispod levela
                        break;
                    case LevelType.DRAGONFLY:
                        buttonEntry.transform.GetChild(8).GetComponent<Image>().sprite = mapIconsButtons[12];
                        break;

                }
                // Children 1–3 are empty star slots and 4–6 earned stars. With 2 stars collected,
                // child 3 is enabled as an empty slot, and children 4 and 5 as earned stars.
                if (levelsOfUser.ContainsKey(levelInt))//uradjeni levelui
                {
                    buttonEntry.transform.GetChild(0).gameObject.SetActive(true);//canvas sa zvezdicama i flagovima
                    //enable the right images
                    for (int j = levelsOfUser[entry.Key].starsCollected; j < 3; j++)
                    {
                        buttonEntry.transform.GetChild(j + 1).GetComponent<Image>().enabled = true;
                    }
                    for (int j = 0; j < levelsOfUser[entry.Key].starsCollected; j++)// iscrtava uradjene levele
                    {
                        buttonEntry.gameObject.transform.GetChild(j + 4).transform.GetComponent<Image>().enabled = true;
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// levelNum is a parameter, so each delegate captures its own level; the popup opens before
    /// pressedButton is recorded.
    /// </summary>
    private void AddActionListener(int levelNum, Button button)
    {
        UnityAction buttonAction = delegate
        {
            LoadLevel(levelNum);
            pressedButton = levelNum;
        };
        button.onClick.AddListener(buttonAction);
    }

    private void FindAllLevelButtons()
    {
        // First absolute level of this part: with mapLevelParts[1] = 30, part 2's buttons are
        // numbered 31, 32 and so on.
        int chapteresLevelStartMap = WGameSettings.mapLevelParts[currentMapPart - 1] + 1;
        buttonsMap = new Dictionary<int, Button>();
        // Level buttons carry a 9-character name prefix followed by an integer. Sorting
        // numerically puts "10" after "9", and the i-th button becomes level start + i. A
        // non-numeric suffix makes Convert.ToInt32 throw.
        GameObject[] buttons = 
			GameObject.FindGameObjectsWithTag("LevelButton").OrderBy(go => Convert.ToInt32(go.name.Substring(9, go.name.Length - 9))).ToArray();
        numOfLevels = buttons.Length;

		for (int i = 0; i < buttons.Length; i++)
		{
            buttons[i].transform.GetChild(7).GetComponent<Text>().text=(chapteresLevelStartMap+i).ToString();
			buttonsMap.Add(chapteresLevelStartMap+i,buttons[i].GetComponent<Button>());
            AddActionListener(chapteresLevelStartMap + i, buttonsMap[chapteresLevelStartMap + i]);
		}

        // Switch buttons use a 7-character prefix, and the number after it is the map part each
        // one loads. mapPartText is declared inside the loop so each delegate captures its own value.
        buttons = GameObject.FindGameObjectsWithTag("SwitchButton").OrderBy(go => Convert.ToInt32(go.name.Substring(7, go.name.Length - 7))).ToArray();
        buttonsMapLoad = new Button[buttons.Length];
        for (int i = 0; i < buttonsMapLoad.Length; i++)
        {
            string mapPartText = buttons[i].name.Substring(7, buttons[i].name.Length - 7);
            buttonsMapLoad[i] = buttons[i].GetComponent<Button>();
            UnityAction buttonAction = delegate
            {
                LoadMapPart(Convert.ToInt32(mapPartText));
                isMapFresh = false;
            };
			buttonsMapLoad[i].onClick.AddListener(buttonAction);
            buttonsMapLoad[i].gameObject.AddComponent<WLoadingMapIndicator>();
        }

        buttons = null;
    }

    /// <summary>
    /// Places one friend picture per level, at the level after each friend's highest, capped at the
    /// last level. When several friends share a level, the first one enumerated gets the marker.
    /// </summary>
    private void SetFriendsToLevels()
    {
        List<int> friendedLevelsThatAreAlreadyMade = new List<int>();
        if (WUtil.CheckInternetConnectivity() && WSingletoneFacebook.Instance.IsFbLoggedIn())
        {
            foreach (var friend in WPlayer.listFBFriendsUsingApp)
            {
                int lastLevelOfFriend = 0;
                if (friend.Value.maxLevel < WMetaData.GetNumberOfAllLevels())
                {
                    lastLevelOfFriend = friend.Value.maxLevel + 1;
                }
                else
                {
                    lastLevelOfFriend = friend.Value.maxLevel;
                }

                Button lastLevelFriend;
                // Friends whose next level lies outside this part have no button in buttonsMap and
                // get no marker.
                if (buttonsMap.TryGetValue(lastLevelOfFriend, out lastLevelFriend) && !friendedLevelsThatAreAlreadyMade.Contains(lastLevelOfFriend))
                {
                    friendedLevelsThatAreAlreadyMade.Add(lastLevelOfFriend);
                    GameObject friendBoxNew = Instantiate(friendBox);

                    friendBoxNew.transform.SetParent(backgroundRect.transform);
                    friendBoxNew.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = friend.Value.profilePictureSprite;
                    friendBoxNew.transform.localScale = Vector3.one;

                    GameObject buttonOfFriend = lastLevelFriend.gameObject;
                    // The marker sits 6 units left of and 80 units above the button's anchored
                    // position.
                    float xCoord = buttonOfFriend.GetComponent<RectTransform>().anchoredPosition.x - 6f;
                    float yCoord = buttonOfFriend.GetComponent<RectTransform>().anchoredPosition.y + 80;

                    friendBoxNew.GetComponent<RectTransform>().anchoredPosition = new Vector3(xCoord, yCoord);
                }
            }
        }
    }

    /// <summary>
    /// The avatar goes on the next unplayed level, or on the last level once all are done. If that
    /// level is not in this part, the avatar is hidden.
    /// </summary>
    private void SetPlayerToCurrentLevel()
    {
        int playerLastLevel = WPlayer.GetLevelScores().Count;

        int playersLevel = 0;
        Button currentPlayerLevel;
        if (playerLastLevel < WMetaData.GetNumberOfAllLevels())
        {
            playersLevel = playerLastLevel + 1;
        }
        else
        {
            playersLevel = playerLastLevel;
        }
        if (buttonsMap.TryGetValue(playersLevel, out currentPlayerLevel))
        {
            GameObject playerLevelObject = currentPlayerLevel.gameObject;
            currentLevel = playerLevelObject;

            float xCoord = playerLevelObject.transform.localPosition.x - 4f;
			float yCoord = playerLevelObject.transform.localPosition.y + 115f;

            // The walking animation needs the previous level's button, which exists in buttonsMap
            // only when the target is not the part's first level. That is why the part's first
            // level always places the avatar directly.
            if (WFlags.playMovingPlayerAnimation && playersLevel != WGameSettings.mapLevelParts[currentMapPart - 1] + 1)
            {
                WDebug.Log("USAO U ANIMACIJU");
                moveMap = true;
                GameObject oldLevel = buttonsMap[playersLevel - 1].gameObject;
                float oldXCoord = oldLevel.transform.localPosition.x;
                float oldYCoord = oldLevel.transform.localPosition.y;
                playerBox.transform.localPosition = new Vector3(oldXCoord - 4f, oldYCoord + 115f);
                playerBox.GetComponent<WPlayerAvatar>().endPosition = new Vector3(xCoord, yCoord);
                playerBox.GetComponent<WPlayerAvatar>().startPositon = playerBox.transform.localPosition;
                playerBox.GetComponent<WPlayerAvatar>().playerBoxMoving = true;

                // The blocker popup opens while the avatar is moving to its new position.
                WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBlocker);
            }
            else
            {
                playerBox.transform.localPosition = new Vector3(xCoord, yCoord);
                WFlags.playMovingPlayerAnimation = false;
            }
        }
        else
        {
            WDebug.Log("usao u else");
            playerBox.gameObject.SetActive(false);
        }
        // Set even when the avatar was hidden, so the first orientation snap still centers rather
        // than keeping the scroll.
        playerSet = true;
    }
    
    /// <summary>
    /// With zero lives the more-lives popup opens instead, and WMetaData.currentLevel keeps its old
    /// value.
    /// </summary>
    public static void LoadLevel(int level)
    {
        
        if (WPlayer.GetPlayerLives()==0){
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupMoreLives);
        }else{
            WMetaData.currentLevel=level;
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelPlay, level);
        }
    }

    /// <summary>
    /// Sets lastPlayedLevel to a level inside the target part, so the reloaded scene's GetMapPart
    /// picks that part.
    /// </summary>
    public static void LoadMapPart(int mapPart, Action toDo=null)
    {
        WMetaData.SetAllLevelsData(WMetaData.DeserializeLevelsDataFromJSON(mapPart));
        // Moving forward targets the part's first level: with boundaries 0, 30, 60, going to part
        // 2 sets 31.
        if (mapPart > currentMapPart)
        {
            lastPlayedLevel = WGameSettings.mapLevelParts[mapPart - 1] + 1;
        }
        else
        {
            // Moving back targets one below the part's upper boundary: going to part 1 sets 29.
            // The boundary value itself would map to the next part, because GetMapPart(30) returns
            // 2.
            lastPlayedLevel = WGameSettings.mapLevelParts[mapPart]-1;
        }
        WSceneLoading.LoadScene("SceneMap",toDo);
    }

    public void InviteFriends() {
		WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInviteFriends);
	}
	
	public void SetView(float buttonPosX) {
        float currX = backgroundRect.localPosition.x;
        float currAnchX = backgroundRect.anchoredPosition.x;

        Debug.Log("Ovo je pozicija tranutnog nivoa x= " + buttonPosX);
        Debug.Log("Ovo je pozicija pozadin x= " + currX);
        Debug.Log("Ovo je anchoredPosition pozadine x= " + currAnchX);

        float distance = Mathf.Abs(currAnchX - buttonPosX);

        Debug.Log("Ovo je rastojanje  razlika= " +distance);

		//view has been set
        if (buttonPosX < currAnchX )
        {
            return;
        }

        // Returns early when the button lies left of the current anchored x. Otherwise it shifts
        // the background left by half the gap: anchored -100 and button 300 give a gap of 400 and
        // a new x of -300.
        backgroundRect.anchoredPosition = new Vector2(currAnchX - (distance / 2), backgroundRect.anchoredPosition.y);
        

	}

    private void EnableMapSwithcButtons()
    {
        Button currentButton=null;
        // Part 1 uses the first sorted switch button; every other part uses the second. The chosen
        // button is flagged as the next-part button.
        if (currentMapPart == 1)
        {
            currentButton = buttonsMapLoad[0];
        }
        else
        {
            currentButton = buttonsMapLoad[1];
            Debug.Log(currentButton.ToString());
        }
        currentButton.GetComponent<WLoadingMapIndicator>().isNext=true;
        if (currentButton)
        {
            Debug.Log("usli smo u ispitivanje za next button");
            Debug.Log("broj predjenih nivoa " + WPlayer.GetLevelScores().Count);
            Debug.Log("broj nivoa u ovom delu mape " + WGameSettings.mapLevelParts[currentMapPart]);
            // The button shows once completed levels reach this part's upper boundary,
            // mapLevelParts[currentMapPart]. It stays hidden when this is the final level's part
            // and every level is completed.
            if ((WPlayer.GetLevelScores().Count >= WGameSettings.mapLevelParts[currentMapPart]))
            {
                if (currentMapPart != GetMapPart(WMetaData.GetNumberOfAllLevels() - 1) || WPlayer.GetLevelScores().Count != WMetaData.GetNumberOfAllLevels())
                {
                    currentButton.interactable = true;
                    currentButton.gameObject.SetActive(true);
                    return;
                }
            }
            currentButton.gameObject.SetActive(false);
        }
    } 

	/// <summary>
	/// Resets static chakra progress and the pause flag.
	/// </summary>
	private void ResetGameStates() {
		WChakraNew.currentProgress = 0;
		WChakraNew.currentState= WChakraNew.ChakraStates.NOCHAKRA;
		WMain.isGamePaused = false;
	}

	/// <summary>
	/// The boundary is recomputed before every snap so clamping uses the current layout and
	/// orientation.
	/// </summary>
	public void SnapTo(RectTransform target,bool animation, float xCord=0) {

		WDebug.Log ("USAO U SNAP TO");

        Canvas.ForceUpdateCanvases();
        boundary = CalculateBoundary(currState);

        float targetX = target.anchoredPosition.x;

        WDebug.Log("xCord = " + xCord);
        // An xCord of 0 means "center on target". Any other value is a scroll position to keep,
        // clamped to the boundary on the left only.
        if (xCord == 0)
        {
            WDebug.Log("target.anchoredPosition.x = " + targetX);
            RectTransform scrollRectTransform = scrollRect.GetComponent<RectTransform>();
            Vector2 microScrollRectDisplacement;

            // A target within half a viewport of the left edge shows the map's start at x = 0, and
            // one within half a viewport of the right edge uses the boundary. Anything between is
            // centered: an 800-wide viewport and a target at 1000 in landscape give 400 - 1000 =
            // -600.
            if (targetX < scrollRectTransform.rect.width / 2)
            {
                WDebug.Log("pozicija dugmeta je pri pocetku mape x = 0");
                microScrollRectDisplacement = new Vector2(0, backgroundRect.anchoredPosition.y);
            }
            else if (targetX > backgroundRect.rect.width - scrollRectTransform.rect.width / 2)
            {
                WDebug.Log("/pozicija dugmeta je pri kraju mape x = " + boundary);
                microScrollRectDisplacement = new Vector2(boundary, backgroundRect.anchoredPosition.y);
            }
            else
            {
                WDebug.Log("pozicija dugmeta je u sredini mape x = " + (scrollRectTransform.rect.width / 2 - targetX));
                if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
                {
                    microScrollRectDisplacement = new Vector2(scrollRectTransform.rect.width / 2 - targetX, backgroundRect.anchoredPosition.y);
                }
                else
                {
                    // In portrait the background is scaled to 0.8, so the target's position is
                    // scaled the same way before centering.
                    microScrollRectDisplacement = new Vector2(scrollRectTransform.rect.width / 2 - targetX*.8f, backgroundRect.anchoredPosition.y);
                }
            }

            if (animation)
            {
                StartCoroutine(MoveBackground(microScrollRectDisplacement, 1f));
            }
            else
            {
                backgroundRect.anchoredPosition = microScrollRectDisplacement;
            }
        }
        else
        {
            if (xCord < boundary)
            {
                backgroundRect.anchoredPosition = new Vector2(boundary, backgroundRect.anchoredPosition.y);
            }
            else
            {
                backgroundRect.anchoredPosition = new Vector2(xCord, backgroundRect.anchoredPosition.y);
            }
        }
    }
    /// <summary>
    /// Moves the background from its current position to the target in a straight line over time
    /// seconds. The first step comes after one frame, and Lerp clamps t / time at 1, so the last
    /// frame lands exactly on the target.
    /// </summary>
    public IEnumerator MoveBackground(Vector2 target, float time)
    {
        Vector2 start = backgroundRect.anchoredPosition;
        Vector2 end = target;
        float t = 0;

        while (t < time)
        {
            yield return null;

            t += Time.deltaTime;
            backgroundRect.anchoredPosition = Vector2.Lerp(start, end, t / time);
        }
    }
}
