/*
 * Offers a continue after a level is lost. The player can pay gold, watch a rewarded ad, use the
 * free button or decline. OnShow prices the rewind, pauses the game, wires the buttons and
 * disables the booster buttons. Declining or the countdown running out restarts the end-game ball
 * run. The paid, ad and free paths call HideWithCheck(false) and HandleRewind, which extends timed
 * levels, applies the rewind ball behaviour and returns every ball to the path.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WPopupLevelRewind : WPopup
{
    public Text         timerTxt;
    public Text         goldText;
    public Button       closePopupButton;
    public Button       payPopupButton;
    public Button       watchAdPopupButton;
    public Button       freePopupButton;
    public Button       buyGoldButton;
    int                 rewindPrice;
    /// <summary>
    /// Static flag raised in OnShow and cleared only by ClosePopup.
    /// </summary>
    public static bool  Opened = false;
    bool                isTimerOn;
    bool                adPlayed;
    /// <summary>
    /// Seconds left before DoCountdown declines the continue.
    /// </summary>
    private float       countDownTimer = 10;

    public override void OnShow(object[] param)
    {
        WMain.GF = WMain.GameFlow.FORWARD;
        WSingletoneAudioController.Instance.PlaySound("ohNoEndLevel");

        Opened = true;
        if (WMetaData.IsHardLevel())
        {
            // With no rewinds yet and under 9 gold, the price is 6. Otherwise it is 9 plus 3 for
            // each earlier rewind, so the third rewind (counter 2) costs 15.
            if (WMain.Instance.rewindCounter == 0 && WPlayer.GetPlayerGold() < (3 * 3))
                rewindPrice = 6;
            else
                rewindPrice = (3 * 3) + 3 * WMain.Instance.rewindCounter;             //da se svaki put poskupi za 3
        }
        else
        {
            if (WMain.Instance.rewindCounter == 0 && WPlayer.GetPlayerGold() < (3 * 3))
                rewindPrice = 6;
            else
                rewindPrice = (3 * 3) + 3 * WMain.Instance.rewindCounter;
        }

        WMain.isGamePaused = true;
        UnityEngine.Events.UnityAction closeAction = () => { HideWithCheck(); };
        closePopupButton.onClick.AddListener(closeAction);
        UnityEngine.Events.UnityAction payAction = () => { PayForRewind(); };
        payPopupButton.onClick.AddListener(payAction);
        UnityEngine.Events.UnityAction adAction = () => { ShowAd(); };
        watchAdPopupButton.onClick.AddListener(adAction);
        UnityEngine.Events.UnityAction freeAction = () => { HideWithCheck(false); HandleRewind("free"); };
        freePopupButton.onClick.AddListener(freeAction);
        UnityEngine.Events.UnityAction buyGoldAction = () => { WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBuyGold, new object[] { "PopupLevelRewind" }); };
        buyGoldButton.onClick.AddListener(buyGoldAction);
        // The third child of the pay button must hold the Text that shows the price.
        payPopupButton.transform.GetChild(2).GetComponent<Text>().text = rewindPrice.ToString();
        WHUD.instance.SetBoosterButtonsInteractable(false);
    }

    void Update()
    {
        // Refreshed every frame so gold bought through the buy gold popup shows at once, and the
        // ad button appears only while a rewind ad is ready.
        goldText.text = WPlayer.GetPlayerGold().ToString();
        if (WAdController.Instance.IsRewindAdReady())
            watchAdPopupButton.gameObject.SetActive(true);
        else
            watchAdPopupButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each call subtracts the frame's deltaTime and shows the whole seconds left. When the timer
    /// reaches zero, the player is treated as declining.
    /// </summary>
    public void DoCountdown()
    {
        countDownTimer -= Time.deltaTime;
        timerTxt.text = ((int)countDownTimer).ToString();
        if (countDownTimer <= 0)
        {
            QuitContinue();
        }
    }

    public void QuitContinue()
    {
        HideWithCheck();
    }

    public override void Hide()
    {
        HideWithCheck();
    }
    public override void OnEndAnimation()
    {
    }

    public void ClosePopup()
    {
        WMain.isGamePaused = false;
        Opened = false;
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLevelRewind);
    }

    /// <summary>
    /// Checks gold locally first. When there is not enough, it opens the buy gold popup instead,
    /// passing this popup's name as the source.
    /// </summary>
    void PayForRewind()
    {
        if (WPlayer.GetPlayerGold() >= rewindPrice)
        {
            WPlayer.RemovePlayerGold(rewindPrice, "rewind", AfterPurchase);
        }
        else
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBuyGold, new object[] { "PopupLevelRewind" });
        }
    }

    /// <summary>
    /// connect false means the server could not be reached, and an error is shown. sync false means
    /// the server rejected the spend, and the buy gold popup opens. Only when both succeed does the
    /// rewind happen and the new gold get saved on the device.
    /// </summary>
    void AfterPurchase(bool connect, bool sync)
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);
        if (!connect) { WDebug.Log("goldsync Db connection failed"); WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, new object[] { WLocalization.Get("failed"), WLocalization.Get("connection_problem") }); }
        else if (!sync) { WDebug.Log("goldsync Sync failed (probao da potrosi zlato koje nema)"); WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBuyGold, new object[] { "PopupLevelRewind" }); }
        else
        {
            HideWithCheck(false);
            HandleRewind("gold");
            WPlayer.SaveOnDeviceAfterGoldChange();
        }
    }

    /// <summary>
    /// With ifMoveBalls true the level ends: each path whose chain list is non-empty has its first
    /// chain sent forward at end-game speed. With false the end-level state is reset for a
    /// continued game. Both unpause and play the out animation.
    /// </summary>
    public void HideWithCheck(bool ifMoveBalls = true)
    {
        WMain.isGamePaused = false;
        if (ifMoveBalls)
        {
            WEndLevel.SetEndGameBallsEntering();
            foreach (var item in WMain.Instance.levelPaths)
            {
                if (item.chainOfAllBalls.Count() > 0)
                {
                    item.chainOfAllBalls.First.Value.SetSetSpeedForward(WMain.EndGameSpeed);
                }
            }
        }
        else
        {
            WEndLevel.Initialize();
        }
        GetComponent<Animator>().Play("PopupLevelRewind_out");
    }

    public void ShowAd()
    {
        // The loading popup stays up until GiveReward hides it, after the ad finishes.
        adPlayed = true;
        WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLoading, null);
        WAdController.Instance.PlayAd(GiveReward);
    }

    void GiveReward()
    {
        // Records the ad time and swaps the buttons, so only the free button stays active. It
        // clears the ad listeners so this ad cannot grant a second reward.
        isTimerOn = false;
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);
        WAnalyticsController.Instance.EvAdWatched("rewind", WMetaData.currentLevel);
        WAdController.Instance.SetRewindAdTime();
        payPopupButton.gameObject.SetActive(false);
        watchAdPopupButton.gameObject.SetActive(false);
        freePopupButton.gameObject.SetActive(true);
        watchAdPopupButton.onClick.RemoveAllListeners();
        HandleRewind("ad");
        HideWithCheck(false);
    }

    void HandleRewind(string rewindType)
    {
        WMain.PopupTimeIsUpShown = false;
        // Extra time is added only to timed or dragonfly levels whose limit is non-zero.
        if ((WMetaData.GetCurrentLevelType() == LevelType.TIMED && WMain.Instance.currentLevel.timeToCompleteLevel != 0) || (WMetaData.GetCurrentLevelType() == LevelType.DRAGONFLY && WMain.Instance.currentLevel.dragonflyToCollect != 0))
        {
            WHUD.instance.tempTimeInLevel += WGameSettings.RewindTimeInTimedLevel;
        }

        WRechainer.HandleSpecialBehaviour(WBallType.rewind_ball);

        WEndLevel.Initialize();
        foreach (WLevelPath item in WMain.Instance.levelPaths)
        {
            foreach (WChain chain in item.chainOfAllBalls.linkedListImplementation)
            {
                foreach (WBall ball in chain.linkedListImplementation)
                {
                    // Every ball on every chain of every path is set back to INPATH, so the chains
                    // resume as normal play.
                    ball.ballState = WBall.BallState.INPATH;
                }
            }
        }
        WAnalyticsController.Instance.EvRewind(rewindType);
    }
}
