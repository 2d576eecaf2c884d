/*
 * Shows the rate-game prompt with its entry animation and a looping idle animation. Cancel plays
 * the out animation. Rate opens the store page for this app, marks the game as rated and hides the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class WPopupRate : WPopup
{
    #region private variables
    Animator animator;
    #endregion

    #region public references
    public Button cancelButton;
    public Button rateButton;
    #endregion

    #region implemented methods
    public override void Hide()
    {
        ClosePopup();
    }

    public override void OnShow(object[] param)
    {
        animator = GetComponent<Animator>();
        animator.Play("PopupRateGame_in");
        // The idle clip runs on animator layer 1, so it plays alongside the entry clip on the base
        // layer.
        animator.Play("PopupRateGame_Idle", 1);
               
        UnityEngine.Events.UnityAction cancelAction = () =>
        {
            animator.Play("PopupRateGame_out");
          
        };
        cancelButton.onClick.AddListener(cancelAction);

        UnityEngine.Events.UnityAction rateAction = () =>
        {
            rateButtonClicked(); 
        };
        rateButton.onClick.AddListener(rateAction);

    }

    public override void OnEndAnimation()
    {
        
    }

    void ClosePopup()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupRate);
    }

    public void rateButtonClicked()
    {
        // Builds a market: scheme address from this app's identifier, which the device hands to
        // its app store.
        Application.OpenURL("market://details?id=" + Application.identifier);
        WPlayer.isGameRated = true;
        Hide();
    }
    #endregion

}
