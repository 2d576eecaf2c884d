/*
 * Drives one quest card in the quests list. A quest whose startTime is still ahead shows a
 * countdown, which the Timer coroutine refreshes every second. Once that time passes,
 * ActivateQuest rolls the quest's contents, marks it active and saves. Swapping or completing a
 * quest puts the replacement back into countdown mode. Collecting runs in two steps:
 * PlayCollectingAnim stores a callback and a quest index and starts the "PlayCollect" animation,
 * then animGivePoption uses that index to grant the potions and replace the quest. The player's
 * quest list lives in WPlayer.quests and WQuests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WQuestPrefab : MonoBehaviour
{

    public Quest quest;
    public Text title;
    public Image image;
    public Image prizeImage;
    public Text completedCount;
    public Text rewardAmount;
    public Text timer;
    public GameObject questRoot;
    public GameObject timerRoot;
    public GameObject newQuest;
    public Button go;
    public Button swap;
    public Scrollbar scrollBar;

    private TimeSpan duration;
    private double durationInSeconds;

    /// <summary>
    /// Callback from PlayCollectingAnim, passed on to the potion popup by animGivePoption.
    /// </summary>
    System.Action onEndAnimAction = null;
    /// <summary>
    /// Index into WPlayer.quests set by PlayCollectingAnim and read by animGivePoption, so the
    /// first must run before the second.
    /// </summary>
    int playerQuestcompletetIndex = 0;

    // Use this for initialization
    public void Start()
    {
        SetFields(false);

        // A start time already in the past means the quest is shown as playable; it is activated
        // only if it is not already active, so an active quest keeps its contents.
        if (quest.startTime < DateTime.Now)
        {
            if (!quest.isActive)
            {
                ActivateQuest();
            }
            SetTimer(false);
        }
        else
        {
            StartCoroutine(Timer());
            SetTimer(true);
        }

        // The replacement quest is shown in countdown mode and moved to the end of its parent's
        // child order. Timer is restarted; if the new quest's startTime is already past, the first
        // tick activates it at once.
        UnityEngine.Events.UnityAction swapQuest = () =>
        {
            WDebug.Log("SWAP CLICKED");
            quest = WQuests.Instance.SwapQuests(quest);
            StartCoroutine(WSaveLoad.Instance.SavePlayerData("save quests after swap", null));
            SetTimer(true);
            SetFields(false);
            transform.SetAsLastSibling();
            StartCoroutine(Timer());
        };

        swap.onClick.AddListener(swapQuest);
    }

    IEnumerator Timer()
    {
        while (true)
        {
            // Example: startTime 1 h 2 min 5 s ahead gives duration parts 1, 2 and 5, shown with
            // the localized unit strings between " : " separators.
            duration = quest.startTime.Subtract(DateTime.Now);
            durationInSeconds = duration.TotalSeconds;
            // A negative remaining time means the start has passed: the swap button comes back and
            // the quest activates. ActivateQuest stops all coroutines, this one included, and
            // yield break ends it.
            if (durationInSeconds < 0)
            {
                WDebug.Log("ActivateQuest");

                swap.gameObject.SetActive(true);
                ActivateQuest();
                yield break;
            }
            timer.text = duration.Hours + WLocalization.Get("h") + " : " + duration.Minutes + WLocalization.Get("m") + " : " + duration.Seconds + WLocalization.Get("s");
            yield return new WaitForSeconds(1);
        }
    }

    void SetTimer(bool active)
    {
        questRoot.SetActive(!active);
        timerRoot.SetActive(active);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// StopAllCoroutines ends any countdown still running on this card. Stamping startTime with the
    /// current time means a later Start sees the quest as started and active, so it does not
    /// randomize it again.
    /// </summary>
    void ActivateQuest()
    {
        newQuest.SetActive(true);
        StopAllCoroutines();
        durationInSeconds = 0;
        WQuests.Instance.RandomizeQuest(quest);
        quest.isActive = true;
        quest.startTime = DateTime.Now;

        WQuests.Instance.UpdateQuest(quest);
        questRoot.SetActive(true);
        timerRoot.SetActive(false);

        SetFields(true);

        // The save runs as a coroutine on this card, which is started after StopAllCoroutines and
        // so is not cut off by it.
        StartCoroutine(WSaveLoad.Instance.SavePlayerData("save new quest activated", null));
    }

    /// <summary>
    /// Fills the card from the current quest and rebinds Go; the questActivated flag only controls
    /// the "new" marker.
    /// </summary>
    void SetFields(bool questActivated = false)
    {
        title.text = quest.title;
        completedCount.text = quest.completedCount + " / " + quest.requiredCount;
        rewardAmount.text = "x" + quest.rewardAmount;
        newQuest.SetActive(questActivated);
        // The cast avoids integer division: 3 completed of 10 required gives a bar size of 0.3
        // rather than 0.
        scrollBar.size = (float)quest.completedCount / quest.requiredCount;

        // This only hides the bar; nothing in this method shows it again when the count is above
        // zero.
        if (quest.completedCount == 0)
        {
            scrollBar.gameObject.SetActive(false);
        }

        // Reward Type
        switch (quest.rewardType)
        {
            case WQuests.RewardType.GOLD:
                prizeImage.sprite = WQuests.rewards["Gold"];
                break;

            case WQuests.RewardType.LIVES:
                prizeImage.sprite = WQuests.rewards["Lives"];
                break;

            case WQuests.RewardType.POTIONS:
                prizeImage.sprite = WQuests.rewards["Potion"];
                break;
        }
        // Sets the x scale to the sprite's aspect ratio so it is not stretched: a 200×100 sprite
        // gets x scale 2 with y at 1.
        prizeImage.transform.localScale = new Vector3(prizeImage.sprite.rect.width / prizeImage.sprite.rect.height, 1, 1);

        // Ball-based quest types look up the image by the ball type's name. A LEVELS quest whose
        // target level ends a chapter uses "desmond", and a BOOSTERS quest on white_ball uses the
        // fire_ball image.
        switch (quest.questType)
        {
            case WQuests.QuestType.BALLS:
                image.sprite = WQuests.questImage[quest.ballPrimary.ToString()];
                break;

            case WQuests.QuestType.DESTROYEDWITH:
                image.sprite = WQuests.questImage[quest.ballPrimary.ToString()];
                break;

            case WQuests.QuestType.LEVELS:
                if (WPlayer.IsLeveleEndOFChapter(quest.requiredCount)) {
                    image.sprite = WQuests.questImage["desmond"];
                }
                else {
                    image.sprite = WQuests.questImage["level"];
                }
                break;

            case WQuests.QuestType.FLOWERS:
                image.sprite = WQuests.questImage["flower"];
                break;

            case WQuests.QuestType.DESMOND:
                image.sprite = WQuests.questImage["stand"];
                break;

            case WQuests.QuestType.COMBOS:
                image.sprite = WQuests.questImage[quest.ballPrimary.ToString()];
                break;

            case WQuests.QuestType.GARDEN:
                image.sprite = WQuests.questImage["garden"];
                break;

            case WQuests.QuestType.BOOSTERS:
                if (quest.ballPrimary == WBallType.white_ball)
                {
                    image.sprite = WQuests.questImage[WBallType.fire_ball.ToString()];
                }
                else {
                    image.sprite = WQuests.questImage[quest.ballPrimary.ToString()];
                }
                break;
        }
        image.transform.localScale = new Vector3(image.sprite.rect.width / image.sprite.rect.height, 1, 1);
        // Each call replaces Go's listener, so one click runs goToLevel once.
        SetGoButtonAction();
    }

    /// <summary>
    /// The level score count stands for levels played, so the next level is count + 1, e.g. 12
    /// scores lead to level 13. A garden quest loads the garden. If the map part on screen already
    /// holds that level, the level-play popup opens directly. Otherwise the right map part is
    /// loaded first and the quests popup is hidden in its completion callback.
    /// </summary>
    private void SetGoButtonAction() {
        UnityEngine.Events.UnityAction goToLevel = () =>
        {
            if (quest.questType == WQuests.QuestType.GARDEN)
            {
                WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupQuests);
                WSceneLoading.LoadScene("SceneGarden");
                return;
            }
            if (WSceneMap.currentMapPart == WSceneMap.GetMapPart(WPlayer.GetLevelScores().Count))
            {
                WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupQuests);
                WMetaData.currentLevel = WPlayer.GetLevelScores().Count + 1;
                WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelPlay, new object[] { (WPlayer.GetLevelScores().Count + 1) });
            }
            else
            {
                WSceneMap.currentMapPart = WSceneMap.GetMapPart(WPlayer.GetLevelScores().Count);
                WDebug.Log("WSceneMap.GetMapPart(WPlayer.GetLevelScores().Count) = " + WSceneMap.GetMapPart(WPlayer.GetLevelScores().Count));
                WDebug.Log("WPlayer.GetLevelScores().Count = " + WPlayer.GetLevelScores().Count);
                WDebug.Log("WSceneMap.currentMapPart = " + WSceneMap.currentMapPart);
                WSceneMap.LoadMapPart(WSceneMap.GetMapPart(WPlayer.GetLevelScores().Count), () =>
                {
                    WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupQuests);
                });
                WMetaData.currentLevel = WPlayer.GetLevelScores().Count + 1;
            }
        };

        go.onClick.RemoveAllListeners();
        go.onClick.AddListener(goToLevel);
    }

    /// <summary>
    /// The blocker popup is shown while the collect animation plays and is hidden again in
    /// animGivePoption.
    /// </summary>
    public void PlayCollectingAnim(System.Action actionToDoOnEnd, int finishedPlayerQuestIndex)
    {
        WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBlocker);
        onEndAnimAction = actionToDoOnEnd;
        playerQuestcompletetIndex = finishedPlayerQuestIndex;
        GetComponent<Animator>().SetTrigger("PlayCollect");
    }

    /// <summary>
    /// The reward amount and title are read from WPlayer.quests before CompleteQuest runs, and the
    /// card then shows the quest it returns in countdown mode. The stored end callback goes to the
    /// potion popup, not back to this card.
    /// </summary>
    public void animGivePoption()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupBlocker);

        int amountPotion = WPlayer.quests[playerQuestcompletetIndex].rewardAmount;
        WPlayer.AddPlayerPotions(amountPotion);
		WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupGetPotion, new object[] { WPopupGetPotion.CauseOfOpening.QUESTS, amountPotion, onEndAnimAction });
        WAnalyticsController.Instance.EvQuestComplete(WPlayer.quests[playerQuestcompletetIndex].title);
        quest = WQuests.Instance.CompleteQuest(WPlayer.quests[playerQuestcompletetIndex]);
        SetTimer(true);
        SetFields(false);
        transform.SetAsLastSibling();
        StartCoroutine(Timer());
        WSaveLoad.Instance.SaveDataAfterLevel("SaveQuest", true);

        Debug.LogWarning("potion collect");
    }
}
