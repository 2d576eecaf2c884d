/*
 * A popup with no content behavior of its own; hiding it asks the popup controller to hide the
 * blocker popup type.
 */
using UnityEngine;

public class WPopupBlocker : WPopup
{


    public override void Hide()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupBlocker);
    }

    public override void OnEndAnimation()
    {
      
    }

    public override void OnShow(object[] param)
    {
      
    }

    void Start()
    {
       
    }

    void Update()
    {
       
    }
}
