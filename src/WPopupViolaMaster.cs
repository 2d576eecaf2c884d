/*
 * A simple information popup whose only button hides it through the popup controller.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WPopupViolaMaster : WPopup
{
    
    public Button closePopupButton;
    private Animator animator;



    public override void Hide()
    {
        ClosePopup();
    }

    void ClosePopup()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupViolaMaster);
    }

    /// <summary>
    /// The button's listener calls Hide, which removes this popup's instance through the
    /// controller.
    /// </summary>
    public override void OnShow(object[] param)
    {
        UnityEngine.Events.UnityAction closePopupAction = () => {
            Hide();
        };
        closePopupButton.onClick.AddListener(closePopupAction);
    }

    public override void OnEndAnimation()
    { 
    }
}
