/*
 * Shows a booster tutorial overlay that pauses play, laid out in one of two ways by screen
 * orientation. Start pauses the game and applies the layout, and Update polls WSceneController
 * each frame to reapply it when the state changes. ConfirmButtonClicked is the only exit: it aims
 * and fires the shooter, clears the tutorial flags, unpauses and destroys the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class WColorBombTutorial : MonoBehaviour {
	public GameObject FlashlightSpot;

	public Button ConfirmButton;
	public Button ConfirmButton2;

	public GameObject ColorBombAnimationRoot;
	public GameObject ColorBombAnimationRoot2;

	/// <summary>
	/// Compared each frame so the layout is reapplied once per change, not every frame.
	/// </summary>
	private WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.LANDSCAPE;

	void Update () {
		WSceneController.ScreenOrientationState newState = WSceneController.Instance.GetState ();
		if (currState != newState) {
			currState = newState;
			OnChangeState (currState);
		}
	}

	void Start () {
		OnChangeState (WSceneController.Instance.GetState ());
		WMain.isGamePaused = true;
	}

	public void ConfirmButtonClicked()
	{
		// Aims where the button was pressed: the touch, or the mouse when no touch is active.
		WShooter.instance.SetRotationOfShooter (Input.touchCount > 0 ? (Vector3)Input.GetTouch (0).position : Input.mousePosition);
		WHUD.isBoosterUnlockedTutorialActive = false;
		WMain.isGamePaused = false;
		Destroy (gameObject);
		// Destroy takes effect at the end of the frame, so the lines below still run; a new
		// shooter ball is made only when ShotCurentBall returns true.
		if (WShooter.instance.ShotCurentBall ())
			WShooter.instance.CreateBallForShooter ();
		WPopupLevelTutorial.tutorialON = false;
	}

	private void OnChangeState (WSceneController.ScreenOrientationState state) {
		// Each branch turns on one animation root and one button and turns off the other pair, so
		// the two layouts never show together; uvRect places the spotlight for each layout.
		if (WSceneController.Instance.GetState () == WSceneController.ScreenOrientationState.LANDSCAPE) {
			ColorBombAnimationRoot.gameObject.SetActive (true);
			ColorBombAnimationRoot2.gameObject.SetActive (false);
			ColorBombAnimationRoot.GetComponent<Animator> ().Play ("Booster1UnlockedAnimation");
			FlashlightSpot.GetComponent<RawImage> ().uvRect = new Rect (new Vector2 (-0.12f, 0.0f), new Vector2 (1f, 1f));

			ConfirmButton.gameObject.SetActive (true);
			ConfirmButton2.gameObject.SetActive (false);
		} else {
			ColorBombAnimationRoot2.gameObject.SetActive (true);
			ColorBombAnimationRoot.gameObject.SetActive (false);
			ColorBombAnimationRoot2.GetComponent<Animator> ().Play ("Booster1UnlockedAnimation2");
			FlashlightSpot.GetComponent<RawImage> ().uvRect = new Rect (new Vector2 (0.17f, -0.16f), new Vector2 (0.66f, 1.78f));

			ConfirmButton.gameObject.SetActive (false);
			ConfirmButton2.gameObject.SetActive (true);
		}
	}

}
