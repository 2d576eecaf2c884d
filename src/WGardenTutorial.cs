/*
 * Tutorial overlay aimed at the garden element at elementIndex: it pauses the game, sets a
 * spotlight and places its button and hand on that element. The first tap opens the element's
 * upgrade window without a close button, and the same button then finishes the upgrade.
 */
using UnityEngine;
using UnityEngine.UI;



public class WGardenTutorial : MonoBehaviour
{
	public GameObject FlashlightSpot;
	public Button ConfirmButton;
	public int elementIndex;
	public GameObject ColorBombAnimationRoot;
	public GameObject hand;

	void Start ()
	{
		WMain.isGamePaused = true;
		ConfirmButton.onClick.RemoveAllListeners();

		UnityEngine.Events.UnityAction confirmListener = delegate {
			ConfirmButtonClicked();
		};

		ConfirmButton.onClick.AddListener(confirmListener);

		Debug.Log("index = " + elementIndex);

		ColorBombAnimationRoot.GetComponent<Animator>().Play("Booster1UnlockedAnimation");

		// The uvRect offset moves the spotlight over the element; its size stays fixed.
		FlashlightSpot.GetComponent<RawImage>().uvRect = new Rect(GetSpotCoordinates(), new Vector2(1.16f, 2f)); 

		ConfirmButton.transform.position = WSceneGarden.Instance.gardenElements[elementIndex].transform.position;
		hand.transform.position = WSceneGarden.Instance.gardenElements[elementIndex].transform.position;

	}

	void ConfirmButtonClicked ()
	{
		WSceneGarden.Instance.gardenElements[elementIndex].OpenUpgradeWindow(true);

		UnityEngine.Events.UnityAction confirmListener = delegate {
			FinishClicked();
		};

		// Swapping the listener makes the next tap finish the upgrade instead of reopening the
		// window.
		ConfirmButton.onClick.RemoveAllListeners();
		ConfirmButton.onClick.AddListener(confirmListener);
	}

	void FinishClicked()
	{
		WSceneGarden.Instance.gardenElements[elementIndex].FinishUpgrade();
	}


	/// <summary>
	/// Index 0 has its own offset; every other index uses the same one.
	/// </summary>
	Vector2 GetSpotCoordinates()
	{
		switch (elementIndex)
		{
			case 0:
				return new Vector2(-0.015f, -0.47f);
			case 7:
				return new Vector2(-0.025f, 0.045f);
			default:
				return new Vector2(-0.025f, 0.045f);
		}
	}
}
