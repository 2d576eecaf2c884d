/*
 * Resumes the game by clearing the global pause flag, then asks the popup controller to hide the
 * level pause popup.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Advertisements;

public class WPopupLevelPause : WPopup
{

    public WPopupLevelPause() { }

    public override void OnShow(object[] parama)
    {
    }

    public override void Hide()
    {
        ClosePopup();
    }
    public override void OnEndAnimation()
    {
    }


    /// <summary>
    /// Any close of this popup, including through Hide, comes here, so the game is always unpaused
    /// before the popup is removed.
    /// </summary>
    void ClosePopup()
    {
        WMain.isGamePaused = false;
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLevelPause);
    }

}
