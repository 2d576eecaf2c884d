/*
 * Shows the booster-unlocked overlay: it pauses the game, grants a booster on certain levels, and
 * highlights the booster button with an animation and a spotlight placed for the current screen
 * orientation. Update polls WSceneController every frame and redoes the layout when the
 * orientation changes. The booster shown is picked by WHUD's booster1FirstUse, booster2FirstUse
 * and booster3FirstUse flags. ConfirmButtonClicked clears the flag, unpauses, activates that
 * booster, may open the level's next tutorial popup, and then destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class WBoosterUnlockedTutorial : MonoBehaviour {

	public GameObject BoosterUnlockedTutorialRoot;
	public GameObject FlashlightSpot;
	public Button ConfirmButton;
	public GameObject BoosterUnlockedAnimationRoot;
	public GameObject BoosterUnlockedAnimationRoot2;

	/// <summary>
	/// Starts as LANDSCAPE, so in landscape Update sees no change on its first frame; Start
	/// therefore does the first layout directly.
	/// </summary>
	private WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.LANDSCAPE;
	
	void Update()
	{
		WSceneController.ScreenOrientationState state = WSceneController.Instance.GetState();
		
		if (currState != state) {
			currState = state;
			OnChangeState(currState);
		}
	}

	void Start () 
	{
		// Levels 37, 19 and 28 each grant one of the three boosters (indices 0, 1 and 2); if the
		// array does not exist yet, it is created holding only that booster.
		if (WMetaData.currentLevel == 37)
		{
			if(WPlayer.boosters == null) 
				WPlayer.boosters = new int[]{1, 0, 0};
			else 
				WPlayer.boosters[0]++;
		}
		if (WMetaData.currentLevel == 19)
		{
			if(WPlayer.boosters == null) 
				WPlayer.boosters = new int[]{0, 1, 0};
			else 
				WPlayer.boosters[1]++;
		}
		if (WMetaData.currentLevel == 28)
		{
			if(WPlayer.boosters == null) 
				WPlayer.boosters = new int[]{0 , 0, 1};
			else 
				WPlayer.boosters[2]++;
		}
		OnChangeState(WSceneController.Instance.GetState());
		// The game stays paused until the confirm button is clicked.
		WMain.isGamePaused = true;
	}

	/// <summary>
	/// The three blocks differ only in which flag is cleared and which booster number is passed to
	/// BoosterButtonClicked.
	/// </summary>
	public void ConfirmButtonClicked()
	{
		if (WHUD.booster1FirstUse)
		{
			WMain.isGamePaused = false;
			BoosterUnlockedAnimationRoot.gameObject.SetActive(false);
			BoosterUnlockedAnimationRoot2.gameObject.SetActive(false);
			BoosterUnlockedTutorialRoot.gameObject.SetActive(false);
			WHUD.booster1FirstUse = false;
			WHUD.instance.BoosterButtonClicked(1);
			WHUD.isBoosterUnlockedTutorialActive = false;

			List<string> tutorialKeys = new List<string>();
			
			// Uses index 1 of the level's tutorial key list, so an entry needs at least two keys;
			// a level with no entry opens no popup.
			if (WGameSettings.tutorialLevels.TryGetValue(WMetaData.currentLevel, out tutorialKeys))
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelTutorial, tutorialKeys[1]);
			
			Destroy(this.gameObject);
		}
		
		if (WHUD.booster2FirstUse)
		{
			WMain.isGamePaused = false;
			BoosterUnlockedAnimationRoot.gameObject.SetActive(false);
			BoosterUnlockedAnimationRoot2.gameObject.SetActive(false);
			BoosterUnlockedTutorialRoot.gameObject.SetActive(false);
			WHUD.booster2FirstUse = false;
			WHUD.instance.BoosterButtonClicked(2);
			WHUD.isBoosterUnlockedTutorialActive = false;

			List<string> tutorialKeys = new List<string>();
			
			if (WGameSettings.tutorialLevels.TryGetValue(WMetaData.currentLevel, out tutorialKeys))
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelTutorial, tutorialKeys[1]);
			
			Destroy(this.gameObject);
		}

		if (WHUD.booster3FirstUse)
		{
			WMain.isGamePaused = false;
			BoosterUnlockedAnimationRoot.gameObject.SetActive(false);
			BoosterUnlockedAnimationRoot2.gameObject.SetActive(false);
			BoosterUnlockedTutorialRoot.gameObject.SetActive(false);
			WHUD.booster3FirstUse = false;
			WHUD.instance.BoosterButtonClicked(3);
			WHUD.isBoosterUnlockedTutorialActive = false;
			
			List<string> tutorialKeys = new List<string>();
			
			if (WGameSettings.tutorialLevels.TryGetValue(WMetaData.currentLevel, out tutorialKeys))
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelTutorial, tutorialKeys[1]);
			
			Destroy(this.gameObject);
		}
	}

	private void OnChangeState(WSceneController.ScreenOrientationState state)
	{
		// Reads the orientation again instead of using the state argument; any state other than
		// LANDSCAPE uses the second animation root.
		if(WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
		{
			if (WHUD.booster1FirstUse)
			{
				BoosterUnlockedAnimationRoot.gameObject.SetActive(true);
				BoosterUnlockedAnimationRoot2.gameObject.SetActive(false);
				BoosterUnlockedAnimationRoot.GetComponent<Animator>().Play("Booster1UnlockedAnimation");
				// Landscape layouts change only the spotlight's uvRect y offset per booster and
				// keep its size at 1 by 1; the button moves onto landscape booster buttons 0 to 2.
				FlashlightSpot.GetComponent<RawImage>().uvRect = new Rect(new Vector2(0.45f,-0.128f), new Vector2(1f,1f));
				ConfirmButton.transform.position = WHUD.instance.boosterBtns[0].transform.position;
			}
			
			if (WHUD.booster2FirstUse)
			{
				BoosterUnlockedAnimationRoot.gameObject.SetActive(true);
				BoosterUnlockedAnimationRoot2.gameObject.SetActive(false);
				BoosterUnlockedAnimationRoot.GetComponent<Animator>().Play("Booster2UnlockedAnimation");
				FlashlightSpot.GetComponent<RawImage>().uvRect = new Rect(new Vector2(0.45f,0f), new Vector2(1f,1f));
				ConfirmButton.transform.position = WHUD.instance.boosterBtns[1].transform.position;
			}

			if (WHUD.booster3FirstUse)
			{
				BoosterUnlockedAnimationRoot.gameObject.SetActive(true);
				BoosterUnlockedAnimationRoot2.gameObject.SetActive(false);
				BoosterUnlockedAnimationRoot.GetComponent<Animator>().Play("Booster3UnlockedAnimation");
				FlashlightSpot.GetComponent<RawImage>().uvRect = new Rect(new Vector2(0.45f,0.128f), new Vector2(1f,1f));
				ConfirmButton.transform.position = WHUD.instance.boosterBtns[2].transform.position;
			}
		}
		else
		{
			if (WHUD.booster1FirstUse)
			{
				BoosterUnlockedAnimationRoot2.gameObject.SetActive(true);
				BoosterUnlockedAnimationRoot.gameObject.SetActive(false);
				BoosterUnlockedAnimationRoot2.GetComponent<Animator>().Play("Booster1UnlockedAnimation2");
				// The other orientation uses boosterBtns indices 3 to 5, so boosterBtns must hold
				// six entries.
				FlashlightSpot.GetComponent<RawImage>().uvRect = new Rect(new Vector2(0.28f,0.42f), new Vector2(0.66f,1.78f));
				ConfirmButton.transform.position = WHUD.instance.boosterBtns[3].transform.position;
			}
			
			if (WHUD.booster2FirstUse)
			{
				BoosterUnlockedAnimationRoot2.gameObject.SetActive(true);
				BoosterUnlockedAnimationRoot.gameObject.SetActive(false);
				BoosterUnlockedAnimationRoot2.GetComponent<Animator>().Play("Booster2UnlockedAnimation2");
				FlashlightSpot.GetComponent<RawImage>().uvRect = new Rect(new Vector2(0.17f,0.42f), new Vector2(0.66f,1.78f));
				ConfirmButton.transform.position = WHUD.instance.boosterBtns[4].transform.position;
			}
			
			if (WHUD.booster3FirstUse)
			{
				BoosterUnlockedAnimationRoot2.gameObject.SetActive(true);
				BoosterUnlockedAnimationRoot.gameObject.SetActive(false);
				BoosterUnlockedAnimationRoot2.GetComponent<Animator>().Play("Booster3UnlockedAnimation2");
				FlashlightSpot.GetComponent<RawImage>().uvRect = new Rect(new Vector2(0.06f,0.42f), new Vector2(0.66f,1.78f));
				ConfirmButton.transform.position = WHUD.instance.boosterBtns[5].transform.position;
			}
		}
	}
}
