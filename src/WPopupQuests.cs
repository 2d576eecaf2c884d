/*
 * Shows the player's three quests, resizes the layout when the screen orientation changes, and
 * plays a collection animation for each completed quest. Update polls the scene controller's
 * orientation and applies a scale only when it changes. OnShow binds each of the three fields to
 * WPlayer.quests by index. It then starts a CheckCompleted chain in which each collection
 * animation calls CheckCompleted again when it is done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WPopupQuests : WPopup
{
    #region public references

    public Button closePopupButton;
    public GameObject questRoot;
    public GameObject rootUp;
    public GameObject[] questsFields;
    #endregion

    #region private variables
    /// <summary>
    /// Starts as LANDSCAPE, so a first landscape reading applies no change and a portrait reading
    /// triggers scaling on the first Update.
    /// </summary>
    WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.LANDSCAPE;
    #endregion

    #region structures
    /// <summary>
    /// Pairs a reward name with its amount.
    /// </summary>
    struct CompletedQuest
    {
        public string rewardName;
        public int rewardAmount;

        public CompletedQuest(string rewardName, int rewardAmount)
        {
            this.rewardName = rewardName;
            this.rewardAmount = rewardAmount;
        }
    }
    #endregion

    #region private variables
    List<CompletedQuest> completedQuests;
    #endregion

    #region implemented methods
    // Update is called once per frame
    void Update()
    {
        WSceneController.ScreenOrientationState screenState = WSceneController.Instance.GetState();
        if (currState != screenState)
        {
            currState = screenState;
            OnChangeState(currState);
        }
    }
    public void OnChangeState(WSceneController.ScreenOrientationState state)
    {
        if (state == WSceneController.ScreenOrientationState.PORTRAIT)
        {
            // Portrait enlarges both roots to 1.7 and 1.6 times; landscape restores unit scale.
            questRoot.transform.localScale = new Vector3(1.7f, 1.7f, 1);
            rootUp.transform.localScale = new Vector3(1.6f, 1.6f, 1);
        }
        else if (state == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            questRoot.transform.localScale = new Vector3(1f, 1f, 1);
            rootUp.transform.localScale = new Vector3(1f, 1f, 1);
        }
    }

    public override void Hide()
    {
        ClosePopup();
    }

    public override void OnEndAnimation()
    {
        
    }

    void ClosePopup()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupQuests);
    }

    public override void OnShow(object[] param)
    {
        UnityEngine.Events.UnityAction action = () =>
        {
            ClosePopup();
        };
        closePopupButton.onClick.AddListener(action);

        questsFields[0].transform.GetComponent<WQuestPrefab>().quest = WPlayer.quests[0];
        questsFields[1].transform.GetComponent<WQuestPrefab>().quest = WPlayer.quests[1];
        questsFields[2].transform.GetComponent<WQuestPrefab>().quest = WPlayer.quests[2];

        CheckCompleted();
        WSceneMap.instance.ShowCompletedQuestFlag();
    }

    void CheckCompleted()
    {
        // Handles only the first completed quest found, then breaks. That quest's collecting
        // animation calls CheckCompleted back, so several completed quests are collected one after
        // another instead of all at once.
        for (int i = 0; i < 3; i++)
        {
            if (questsFields[i].transform.GetComponent<WQuestPrefab>().quest.isCompleted)
            {
                int playerQuestIndex = 0;
                // Finds the quest's position in WPlayer.quests using ==, falling back to 0 if
                // there is no match.
                for (int j = 0; j < 3; j++)
                {
                    if (questsFields[i].transform.GetComponent<WQuestPrefab>().quest == WPlayer.quests[j])
                    {
                        playerQuestIndex = j;
                        break;
                    }
                }
                questsFields[i].transform.GetComponent<WQuestPrefab>().PlayCollectingAnim(CheckCompleted, playerQuestIndex);
                break;
            }
        }
    }
    #endregion
    #region button clicked methods
    #endregion
    #region helpers
    #endregion
}
