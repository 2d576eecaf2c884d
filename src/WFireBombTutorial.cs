/*
 * Shows a pausing booster tutorial overlay whose layout follows screen orientation and closes it
 * on confirm. Start pauses play and applies the layout for the current state, and Update reapplies
 * it only when WSceneController reports a different state. Confirming aims and fires the shooter
 * from the press position, clears the tutorial flags, unpauses and destroys the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class WFireBombTutorial : MonoBehaviour {
	public GameObject FlashlightSpot;

	public Button ConfirmButton;
	public Button ConfirmButton2;

	public GameObject FireBombAnimationRoot;
	public GameObject FireBombAnimationRoot2;

	/// <summary>
	/// Last applied orientation, kept so OnChangeState runs once per change.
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
			// The touch, or the mouse when no touch is active, as in the colour bomb tutorial.
			WShooter.instance.SetRotationOfShooter (Input.touchCount > 0 ? (Vector3)Input.GetTouch (0).position : Input.mousePosition);
			WHUD.isBoosterUnlockedTutorialActive = false;
			WMain.isGamePaused = false;
			Destroy (gameObject);
			// The object is only destroyed at the end of the frame, so this shot and the flag
			// reset still happen; a new ball is created only when ShotCurentBall returns true.
			if (WShooter.instance.ShotCurentBall ())
				WShooter.instance.CreateBallForShooter ();
			WPopupLevelTutorial.tutorialON = false;
	}

	private void OnChangeState (WSceneController.ScreenOrientationState state) {
		// Landscape and the other state each enable one animation root and one confirm button
		// while disabling the other pair, and set their own uvRect to place the spotlight.
		if (WSceneController.Instance.GetState () == WSceneController.ScreenOrientationState.LANDSCAPE) {
			FireBombAnimationRoot.gameObject.SetActive (true);
			FireBombAnimationRoot2.gameObject.SetActive (false);
			FireBombAnimationRoot.GetComponent<Animator> ().Play ("Booster1UnlockedAnimation");
			FlashlightSpot.GetComponent<RawImage> ().uvRect = new Rect (new Vector2 (-0.09f, 0.28f), new Vector2 (1f, 1f));

			ConfirmButton.gameObject.SetActive (true);
			ConfirmButton2.gameObject.SetActive (false);
		} else {
			FireBombAnimationRoot2.gameObject.SetActive (true);
			FireBombAnimationRoot.gameObject.SetActive (false);
			FireBombAnimationRoot2.GetComponent<Animator> ().Play ("Booster1UnlockedAnimation2");
			FlashlightSpot.GetComponent<RawImage> ().uvRect = new Rect (new Vector2 (0.35f, -0.23f), new Vector2 (0.66f, 1.78f));

			ConfirmButton.gameObject.SetActive (false);
			ConfirmButton2.gameObject.SetActive (true);
		}
	}

}
