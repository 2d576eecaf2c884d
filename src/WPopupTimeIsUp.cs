/*
 * Runs the "time is up" dialog: showing it pauses the game and raises WMain.PopupTimeIsUpShown.
 * Hiding it clears both, removes the popup, and then moves on according to how the level ended.
 */
using UnityEngine;

public class WPopupTimeIsUp : WPopup
{

    public float tempTimeInLevel = 2;

    /// <summary>
    /// Both flags stay set until Hide clears them.
    /// </summary>
    public override void OnShow(object[] parama)
    {
        WMain.isGamePaused = true;
        WMain.PopupTimeIsUpShown = true;

    }

    public override void OnEndAnimation()
    {
    }

    void ClosePopup()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Flags are cleared and the popup removed before the follow-up. A LOOSE cause opens the rewind
    /// popup, and a WIN cause starts the end-of-game ball entry and returns any ball still in
    /// flight to the shooter pool. Any other cause does nothing further.
    /// </summary>
    public override void Hide()
    {
        WMain.isGamePaused = false;
        WMain.PopupTimeIsUpShown = false;
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupTimeIsUp);

        if (WEndLevel.GetEndGameCause() == WEndLevel.EndGameCause.LOOSE)
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelRewind);
        }

        else if (WEndLevel.GetEndGameCause() == WEndLevel.EndGameCause.WIN)
        {
            WEndLevel.SetEndGameBallsEntering();

            if (WMain.Instance.shooterFlyingBall != null)
            {
                WBallPool.InstanceShooter.Add(WMain.Instance.shooterFlyingBall);
            }
        }
    }
}
