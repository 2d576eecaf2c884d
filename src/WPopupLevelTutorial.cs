/*
 * A popup that shows localized tutorial text and a tutorial animation in both a portrait and a
 * landscape layout. OnShow stores the tutorial key, ShowTutorial pauses the game and builds the
 * animations, and Hide unpauses, closes the popup and, on some levels, opens the next tutorial
 * step. Update switches the background whenever the orientation changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class WPopupLevelTutorial : WPopup {

	public GameObject RootOfAnimation1;
	public GameObject RootOfAnimation2;
	public GameObject BackgroundPortrait;
	public GameObject BackgroundLandscape;
	public Button playPopupButton1;
	public Button playPopupButton2;
	public Text description1;
	public Text description2;
	string tutorialKey;
	public static bool tutorialON = false;
	public GameObject[] animacije;

	/// <summary>
	/// Starts as LANDSCAPE, so Update calls OnChangeState only if the first state read differs.
	/// </summary>
	private WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.LANDSCAPE;
	private WSceneController.ScreenOrientationState firstState = WSceneController.ScreenOrientationState.NONE;

	public override void Hide()
	{
		WShooter.instance.tutorialAcitve = false;
		WMain.isGamePaused = false;
		WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLevelTutorial);
		ShowAditionalTutorialStep();
	}
	
	public void ShowAditionalTutorialStep()
	{
		// Only the first key listed for levels 19, 28, 31, 34 or 37 leads to a follow-up tutorial;
		// any other key or level does nothing.
		switch (WMetaData.currentLevel)
		{
		case 19:
			if(tutorialKey == WGameSettings.tutorialLevels[19][0])
			{
				WHUD.instance.CreateBoosterUnlockedTutorialRoot();
			}
			break;
		case 28:
			if(tutorialKey == WGameSettings.tutorialLevels[28][0])
			{
				WHUD.instance.CreateBoosterUnlockedTutorialRoot();
			}
			break;
		case 31:
			if(tutorialKey == WGameSettings.tutorialLevels[31][0])
			{
				WHUD.instance.CreateColorBombTutorialRoot();
			}
			break;
		case 34:
			if(tutorialKey == WGameSettings.tutorialLevels[34][0])
			{
				WHUD.instance.CreateFireBombTutorialRoot();
			}
			break;
		case 37:
			if(tutorialKey == WGameSettings.tutorialLevels[37][0])
			{
				WHUD.instance.CreateBoosterUnlockedTutorialRoot();
			}
			break;
		}
	}

	public override void OnEndAnimation()
	{
	}
	
	public override void OnShow(object[] param)
	{
		WShooter.instance.tutorialAcitve = true;
		// param must hold at least one element; its string form serves as both the tutorial key
		// and the localization key.
		tutorialKey = (param[0]).ToString();
		description2.text =  description1.text = WLocalization.Get(tutorialKey);
	}
	
	public void ShowTutorial()
	{
		WDebug.Log("OnSHow PopupLevelTutorial + "+description1.text);
	
		WMain.isGamePaused = true;

		int index =0;
		// An unknown key leaves index at 0, so the first animation is used.
		WGameSettings.tutorials.TryGetValue(tutorialKey, out index);

		// Both buttons only play the out animation.
		playPopupButton1.onClick.AddListener(() => {
			GetComponent<Animator>().Play("PopupTutorial_Out");
		});
		playPopupButton2.onClick.AddListener(() => {
			GetComponent<Animator>().Play("PopupTutorial_Out");
		});

		WDebug.Log("index: "+index);
		// With no animation for this index, the popup hides at once, which also unpauses the game.
		if(index < animacije.Length &&  animacije[index] != null)
		{
			Instantiate(animacije[index], RootOfAnimation1.transform);
			Instantiate(animacije[index], RootOfAnimation2.transform);
		}
		else
		{
			WDebug.Log("PopupLevelTutorial nije dodata animacija za tutorial: "+index);
			Hide();
		}
	}
	
	void Update()
	{
		WSceneController.ScreenOrientationState state = WSceneController.Instance.GetState();

		if (currState != state) 
		{
			currState = state;
			OnChangeState(currState);
		}
	}
	
	public void OnChangeState(WSceneController.ScreenOrientationState state)
	{
		// Any state other than PORTRAIT or LANDSCAPE leaves both backgrounds as they are.
		if (state == WSceneController.ScreenOrientationState.PORTRAIT)
		{

			BackgroundPortrait.SetActive(true);
			BackgroundLandscape.SetActive(false);
		}
		else if (state == WSceneController.ScreenOrientationState.LANDSCAPE)
		{
		
			BackgroundPortrait.SetActive(false);
			BackgroundLandscape.SetActive(true);
		}
	}
}
