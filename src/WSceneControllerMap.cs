/*
 * Each frame, polls the scene controller's orientation and retunes the map canvas scaler only when
 * it changes: portrait weighs width and height equally, landscape matches height. It also resets
 * the rotation of a popup child every frame.
 */
using UnityEngine;

public class WSceneControllerMap : MonoBehaviour
{
	public UnityEngine.UI.CanvasScaler mapCanvasScaler;

	/// <summary>
	/// Starts as landscape, so a landscape start fires no change and the scaler keeps its inspector
	/// value.
	/// </summary>
	private WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.LANDSCAPE;

	private void Awake()
	{
	}

	private void Update()
	{
		Transform t = WSingletonePopupController.Instance.gameObject.transform.GetChild(0);
		if (t != null && t.childCount > 0)
		{
			t.GetChild(0).rotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
		}

		WSceneController.ScreenOrientationState state = WSceneController.Instance.GetState();

		if (currState != state)
		{
			currState = state;
			OnChangeState(currState);
		}
	}

	public void OnChangeState(WSceneController.ScreenOrientationState state)
	{
		ChangeMapCanvasState(state);
	}

	private void ChangeMapCanvasState(WSceneController.ScreenOrientationState state)
	{
		if (state == WSceneController.ScreenOrientationState.PORTRAIT)
		{
			mapCanvasScaler.matchWidthOrHeight = 0.5f;
		}
		else if (state == WSceneController.ScreenOrientationState.LANDSCAPE)
		{
			mapCanvasScaler.matchWidthOrHeight = 1.0f;
		}
		else
		{
			// Other states leave the scaler unchanged and only log.
			WDebug.Log("ChangeHUDState( state = " + state.ToString() + " )");
		}
	}
}
