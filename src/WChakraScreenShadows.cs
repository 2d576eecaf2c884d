/*
 * When enabled, places the four corner objects of the chakra screen shadow at the camera's
 * viewport corners; DestroyFlash removes the whole object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WChakraScreenShadows : MonoBehaviour
{
	public Camera mainCamera;
	public GameObject[] Corners;

	public void DestroyFlash()
	{ 
		Destroy(this.gameObject);
	}

	void OnEnable()
	{
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		var orientState = WSceneController.Instance.GetState();
		// The camera is found by tag on each enable. Viewport (0,0) is bottom-left and (1,1) is
		// top-right, one unit in front. Portrait maps Corners 0–3 to top-right, bottom-right,
		// top-left and bottom-left; landscape maps them to top-left, top-right, bottom-left and
		// bottom-right.
		if (orientState == WSceneController.ScreenOrientationState.PORTRAIT)
		{
			Corners[0].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(1, 1, 1));
			Corners[1].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(1, 0, 1));
			Corners[2].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(0, 1, 1));
			Corners[3].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(0, 0, 1));
		}
		else
		{
			Corners[0].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(0, 1, 1));
			Corners[1].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(1, 1, 1));
			Corners[2].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(0, 0, 1));
			Corners[3].transform.position = mainCamera.ViewportToWorldPoint(new Vector3(1, 0, 1));
		}
	}

}
