/*
 * Keeps the game view in step with device orientation. Each frame Update polls WSceneController
 * for the current state. Only when that state differs from the last one seen does ChangeHUDState
 * act. It swaps which of HUDInGame's first two children is shown, turns the camera 90 degrees
 * about Z, adjusts its orthographic size, makes the stored world width the larger side and
 * notifies WChakraNew. The remembered state starts as LANDSCAPE, so the scene's initial setup is
 * taken to be landscape.
 */
using UnityEngine;
using UnityEngine.UI;

// Управление сценой
public class WSceneControllerGame : MonoBehaviour {

    // Дополнительный корневой объект popup-ов
    public GameObject popupsRoot;
    // Объекты для добавления искажения
    public GameObject HUDInGame, Cam, Background;

    WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.LANDSCAPE;
    WSceneController.ScreenOrientationState firstState = WSceneController.ScreenOrientationState.NONE;

    // Корневой трансформ для синглтонных popup-ов
    public Transform PopupRootTransform;

    // Текст текущего состояния
    public Text currHUDSTATE;

    void Update()
    {
        // The popup controller's first child is treated as the singleton popup root, and whatever
        // popup sits first under it has its rotation overwritten every frame.
        Transform popupRoot = WSingletonePopupController.Instance.gameObject.transform.GetChild(0);
        if (popupRoot != null && popupRoot.childCount != 0)
        {
            popupRoot.GetChild(0).rotation = new Quaternion(0, 0, 0, 0);
        }
       
        WSceneController.ScreenOrientationState nextState = WSceneController.Instance.GetState();
        if (currState != nextState)
        {
            currState = nextState;
            OnChangeState(currState);
        }
    }

    // При изменении состояния экрана
    public void OnChangeState(WSceneController.ScreenOrientationState state)
    {
        ChangeHUDState(state);
    }

    // Переключить HUD на определённую позицию камеры
    void ChangeHUDState(WSceneController.ScreenOrientationState state)
    {
        if (state == WSceneController.ScreenOrientationState.PORTRAIT)
        {
            HUDInGame.transform.GetChild(0).gameObject.SetActive(false);
            HUDInGame.transform.GetChild(1).gameObject.SetActive(true);
            Cam.transform.Rotate(0, 0, 90);
            // Long side over short side, whatever the current axes: 1920x1080 either way gives
            // about 1.78, so a size of 3.84 becomes about 6.83.
            float aspectRatio = Screen.width > Screen.height ? (float)Screen.width / Screen.height : (float)Screen.height / Screen.width;
            Cam.GetComponent<Camera>().orthographicSize *= aspectRatio;
            ResetScreenWorldWH(true);
            WChakraNew.OrientationChanged(state);
        }
        else if (state == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            HUDInGame.transform.GetChild(1).gameObject.SetActive(false);
            HUDInGame.transform.GetChild(0).gameObject.SetActive(true);
            Cam.transform.Rotate(0, 0, -90);
            // Landscape restores a fixed size instead of dividing the portrait factor back out, so
            // repeated flips do not drift.
            Cam.GetComponent<Camera>().orthographicSize = 3.84f;
            ResetScreenWorldWH(false);
            WChakraNew.OrientationChanged(state);
        }
        else
        {
            // NONE or any other state changes nothing and is only logged.
            WDebug.Log("ChangeHUDState( state = " + state.ToString() + " )");
        }
    }

    /// <summary>
    /// isPortrait is ignored; the stored world size is swapped only when height exceeds width, so
    /// width always ends up the larger value.
    /// </summary>
    public void ResetScreenWorldWH(bool isPortrait)
    {

        float width = WMetaData.ScreenWorldWidth;
        float height = WMetaData.ScreenWorldHeight;

        if (height > width)
        {
            WMetaData.ScreenWorldHeight = width;
            WMetaData.ScreenWorldWidth = height;
        }

	}

    // Переключить камеру на определённую позицию
    void ChangeCameraView(WSceneController.ScreenOrientationState state)
    {
        
        if (state == WSceneController.ScreenOrientationState.PORTRAIT)
        {
            // Unlike ChangeHUDState, this uses width over height directly, so both branches shrink
            // the size when the screen is taller than wide; for example, 1080x1920 gives 0.5625.
            Cam.GetComponent<Camera>().orthographicSize *= (float)Screen.width / Screen.height;
            Cam.transform.Rotate(new Vector3(0,0,90));
            WDebug.Log("ChangeHUDState - PORTRAIT");
        }
        else if (state == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            Cam.GetComponent<Camera>().orthographicSize *= (float)Screen.width / Screen.height;
            Cam.transform.Rotate(new Vector3(0, 0, -90));
            WDebug.Log("ChangeHUDState - LANDSCAPE");
        }
        else
        {

        }
    }
}
