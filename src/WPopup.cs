using UnityEngine;

/// <summary> Abstract class used for creating popups
///  
/// </summary>
public abstract class WPopup : MonoBehaviour
{
    public bool canBeClosed = true;

    /// <summary>
    /// Runs when popup is shown
    /// </summary>
    /// <param name="param"></param>
    public abstract void OnShow(object[] param);

    /// <summary>
    ///  callback on hedie popup button - must play "popupname_out" Animation and Call OnEndAnimation() method
    /// </summary>
    public abstract void Hide();

    /// <summary>
    /// Callback ofter "popupname_out" animation.
    /// </summary>
    public abstract void OnEndAnimation();
}
