/*
 * Confirms leaving a level in progress. Close and Play set close and play the out animation, while
 * Quit checks quests with the current stats, sets quit and plays the same animation. When the
 * animation ends, OnEndAnimation either hides the popup or, for quit, records the level as played
 * with false. It then closes every popup, takes a life, adjusts map and booster state and loads
 * SceneMap.
 */
using UnityEngine;
using UnityEngine.UI;

public class WPopupExitLevel : WPopup 
{
    public Button closePopupButton;
    public Button quitPopupButton;
    public Button playPopupButton;

    public bool close = false;
    public bool quit = false;

    public override void Hide()
    {
        ClosePopup();
    }

    public override void OnEndAnimation()
    {
        if (close)
        {
            Hide();
        }

        if (quit) { 
            ClosePopup();
            WAnalyticsController.Instance.EvLevelPlayed(WMetaData.currentLevel, false);
            
            WSingletonePopupController.Instance.HideAllPopups();
            WPlayer.RemovePlayerLife("ExitLevel");

            // Leaving a DESMOND level sets decreaseCurrentMapPart for the map; any other level
            // type clears it.
            if(WMetaData.GetCurrentLevelType()==LevelType.DESMOND)
            {
                WSceneMap.decreaseCurrentMapPart = true;
            }
            else
            {
                WSceneMap.decreaseCurrentMapPart = false;
            }

            // Levels 37, 19 and 28 each take one from booster slots 0, 1 and 2 respectively.
            if(WMetaData.currentLevel == 37)
            {
                WPlayer.boosters[0]--;
            }
            if (WMetaData.currentLevel == 19)
            {
                WPlayer.boosters[1]--;
            }
            if (WMetaData.currentLevel == 28)
            {
                WPlayer.boosters[2]--;
            }
            WSceneLoading.LoadScene("SceneMap", null);
        }
    }

    private void ClosePopup()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupExitLevel);
        WDebug.Log("Close PopipExitLevel " + WMain.isGamePaused);
    }

    public override void OnShow(object[] param)
    {
        UnityEngine.Events.UnityAction closeAction = delegate
        {
            close = true;
            GetComponent<Animator>().Play("PopupExitLevel_out"); //out
        };
        closePopupButton.onClick.AddListener(closeAction);
        playPopupButton.onClick.AddListener(closeAction);

        UnityEngine.Events.UnityAction quitAction = delegate
        {
            // Quests are checked as soon as Quit is pressed, before the animation ends and before
            // the life is removed.
            WQuests.Instance.CheckIfCompletedQuests(WMain.Instance.stats, false); //Check for quests
            quit = true;
            GetComponent<Animator>().Play("PopupExitLevel_out");//out
        };
        quitPopupButton.onClick.AddListener(quitAction);
    }
}
