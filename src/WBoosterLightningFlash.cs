/*
 * Places a lightning-flash effect. On enable it finds the tagged main camera, moves sparks and
 * flash to the LightningBoltTarget object, locks the booster buttons and pins four corner objects
 * to the screen corners. DestroyFlash unlocks the buttons, spawns the svici object over the
 * shooter's current ball and destroys the flash.
 */
using UnityEngine;

public class WBoosterLightningFlash : MonoBehaviour
{
    public GameObject sparks;
    public GameObject flash;
    public Camera mainCamera;
    public GameObject svici;
    /// <summary>
    /// Must hold at least four objects, one per viewport corner.
    /// </summary>
    public GameObject[] Corners;

    int btnNum = 0;

    public WBoosterLightningFlash()
    {
    }

    #region public methods
    public void DestroyFlash()
    {
        WHUD.instance.SetBoosterButtonsInteractable(true);
        GameObject fireflies = Instantiate(svici);
        // The spawned copy has no parent, so its local position is its world position: the ball's
        // x and y at a fixed depth of -5.5.
        fireflies.transform.localPosition = new Vector3(WShooter.instance.currentBallToShoot.transform.position.x, WShooter.instance.currentBallToShoot.transform.position.y, -5.5f);
        Destroy(this.gameObject);
    }
    #endregion

    void OnEnable()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        // An object named LightningBoltTarget must exist when this is enabled.
        GameObject lightningTarget = GameObject.Find("LightningBoltTarget");
        sparks.transform.position = lightningTarget.transform.position;
        flash.transform.position = lightningTarget.transform.position;
        WHUD.instance.SetBoosterButtonsInteractable(false);

        // Viewport corner mapping depends on orientation: in portrait, Corners[0] gets the top-right
        // corner, while landscape (and any other) states assign the corners in a different order. A
        // depth of 1 places them 1 unit in front of the camera.
        WSceneController.ScreenOrientationState sState = WSceneController.Instance.GetState();

        switch (sState)
        {
            case WSceneController.ScreenOrientationState.PORTRAIT:
                Corners[0].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(1f, 1, 1));
                Corners[1].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(1f, 0f, 1));
                Corners[2].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(0, 1, 1));
                Corners[3].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(0, 0f, 1));
                break;
            case WSceneController.ScreenOrientationState.LANDSCAPE:
            case WSceneController.ScreenOrientationState.NONE:
            default:
                Corners[0].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(0, 1, 1));
                Corners[1].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(1f, 1f, 1));
                Corners[2].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(0, 0f, 1));
                Corners[3].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(1f, 0f, 1));
                break;
        }
    }
}
