/*
 * Reads the screen orientation state every frame. When it differs from the last one seen, it sets
 * the popup canvas scaler's match value: 0.5 for portrait, which weighs width and height equally,
 * and 1 for landscape, which scales by height alone.
 */
using UnityEngine;

public class WOreientationControllerPopup : MonoBehaviour
{

    /// <summary>
    /// The starting value is landscape, so nothing is applied on the first frame when the screen is
    /// already in landscape.
    /// </summary>
    WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.LANDSCAPE;
    public  UnityEngine.UI.CanvasScaler popupCanvasScaler;

    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        WSceneController.ScreenOrientationState newState = WSceneController.Instance.GetState();

        if (currState != newState)
        {
            currState = newState;
            OnChangeState(currState);
        }
    }

    /// <summary>
    /// Funkcija se poziva svaki put kad promeniš state. Ovde raspoređuješ šta kada hoćeš da uradiš.
    /// </summary>
    /// <param name="state"></param>
    public void OnChangeState(WSceneController.ScreenOrientationState state)
    {
        ChangePopupCanvasSize(state);

    }

    void ChangePopupCanvasSize(WSceneController.ScreenOrientationState state)
    {
        switch (state)
        {
            case WSceneController.ScreenOrientationState.PORTRAIT:
                popupCanvasScaler.matchWidthOrHeight = 0.5f;
                break;

            case WSceneController.ScreenOrientationState.LANDSCAPE:
                popupCanvasScaler.matchWidthOrHeight = 1;
                break;

            default:
                // Any other state is only logged and leaves the scaler unchanged.
                WDebug.Log("ChangeHUDState( state = " + state.ToString() + " )");
                break;
        }

    }
}
