/*
 * Shows the level-failed popup. On show it plays a sound and picks the title by whether the
 * failure was for too few points. It then reports analytics, takes a life, and wires the close
 * button to check quests and play the out animation; a timer plays that animation on its own. Hide
 * opens the more-lives popup when no lives remain, otherwise the level-play popup for the current
 * level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class WPopupLevelFailed : WPopup
{
    public Button closePopupButton;
    /// <summary>
    /// Static flag read in OnShow to choose the title; this class never resets it.
    /// </summary>
    public static bool notEnoughPoints = false;
    int timerCountdown = 3;

    public override void Hide()
    {
        ClosePopup();
    }

    public override void OnEndAnimation()
    {

    }

    void ClosePopup()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLevelFailed);
        if (WPlayer.GetPlayerLives() == 0)
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupMoreLives, null);
        }
        else
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelPlay, WMetaData.currentLevel);
        }
    }

    public override void OnShow(object[] param)
    {
        WSingletoneAudioController.Instance.PlaySound("lvlFailed");
        if (notEnoughPoints) {
            // GetComponentInChildren returns the first Text found, so the title must be the first
            // Text in the hierarchy.
            this.GetComponentInChildren<Text>().text = WLocalization.Get("not_enough_points");
            WAnalyticsController.Instance.EvNotEnoughPoints(WMetaData.currentLevel);
        }
        else
        {
            this.GetComponentInChildren<Text>().text = WLocalization.Get("pop_level_failed_title");
        }
        WAnalyticsController.Instance.EvLevelPlayed(WMetaData.currentLevel, false);
        // The life is taken before ClosePopup checks the lives, so the zero-lives branch sees the
        // reduced count.
        WPlayer.RemovePlayerLife("LevelFailed");

        UnityEngine.Events.UnityAction closePopupAction = delegate
        {
            WQuests.Instance.CheckIfCompletedQuests(WMain.Instance.stats, false);
            this.GetComponent<Animator>().Play("PopupLevelFailed_out");
		};
        closePopupButton.onClick.AddListener(closePopupAction);
        StartCoroutine(Timer());
        WDebug.Log("OnSHow PopupPlayFailed");
    }

    /// <summary>
    /// Counts down from 3 and waits 1 s per step, playing the out animation once the count drops
    /// below zero, after about 4 s.
    /// </summary>
    IEnumerator Timer()
    {
        int duration = timerCountdown;
        while (true)
        {
            if (duration < 0)
            {
                WDebug.Log("TimerDone");
                GetComponent<Animator>().Play("PopupLevelFailed_out");
                yield break;
            }
            duration--;
            yield return new WaitForSeconds(1);
        }
    }
}
