/*
 * Loading popup with no content of its own; hiding it goes through the popup controller like other
 * popups.
 */
using UnityEngine;

public class WPopupLoading : WPopup
{

    public WPopupLoading()
    {
    }

    public override void OnShow(object[] parama)
    {

    }

    public override void Hide()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);
    }
    public override void OnEndAnimation()
    {
    }

}
