/*
 * Lays out the title screen for the current screen orientation and keeps its Facebook login
 * buttons in step with the login state. Each frame Update compares WSceneController's state with
 * currState. On a change, OnChangeState swaps canvas matching, backgrounds, button groups, title
 * placement, particle scale and the two object arrays, then shows that orientation's login or
 * logout button. Awake checks the login once, starts a recheck every second and applies the
 * player's mute settings; Start hooks both settings buttons to the settings popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WScenePlay : WScene {



	/// <summary>
	/// Starts as NONE so the first Update always differs and lays out the screen once.
	/// </summary>
	WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.NONE;



    public GameObject[] portraitArray;
    public GameObject[] landscapeArray;

    public CanvasScaler mainCanvasScaler; 

    public GameObject TitleRoot;


    //parrtikl
    public GameObject splParticl;

    [Space(10f)]
    //обьекты для поддоржки настроек в обоих ориентациях
    public Vector3 titlePositionLandscape;    
    public Vector3 titleScaleLandscape;

    [Space(10f)]
    public Vector3 titlePositionPortrait;
    public Vector3 titleScalePortrait;

    [Space(10f)]
    //background image
    public GameObject portretBackground;
    public GameObject portretButtons;

	public Button portretLogIn;
	public Button portretLogOut;
    public Button portretSettings; 

	public GameObject landscapeBackground;
	public GameObject landscapeButtons;


	public Button landscapeLogIn;
	public Button landscapeLogOut;
    public Button landscapeSettings;


    private bool fbLoggedIn = false;	

	/// <summary>
	/// Static, so it survives scene reloads; Awake sets it true after SetMusic has read it.
	/// </summary>
	private static bool firstGameEnter;

	public WScenePlay(){
	}

    void Awake() {

		CheckFbLogin();
		CheckFbLoginCoroutine();
		SetMusic();


        //for test!!!
        WPlayer.MakeFakeFriends();

		firstGameEnter = true;
	}

    // Use this for initialization
    void Start () 
    {
        //слушатели нажатия кнопок на обеих сценах для открытия попапов
        UnityEngine.Events.UnityAction action = () => {
            WSingletonePopupController.Instance.ShowPopup (WSingletonePopupController.PopupType.PopupSettings, null);
        };

        portretSettings.onClick.AddListener (action);
        landscapeSettings.onClick.AddListener (action);

        // Both stay active; orientation changes toggle only their Image components.
        portretBackground.SetActive(true);
        landscapeBackground.SetActive(true);
    }
	
	// Update is called once per frame
	void Update () {

        WSceneController.ScreenOrientationState newState = WSceneController.Instance.GetState();

        if (currState != newState) {
            currState = newState;
            OnChangeState(currState);
        }
	}



    /// <summary>
    /// переключить ориентацию экрана
    /// </summary>
    /// <param name="state"></param>
    public void OnChangeState(WSceneController.ScreenOrientationState state)
    {

		//настройка интерфейса под ориентацию
        if (state == WSceneController.ScreenOrientationState.PORTRAIT)
        {

            // 1 matches the canvas to screen height; the 0 used for landscape matches width.
            mainCanvasScaler.matchWidthOrHeight = 1f;

            portretBackground.GetComponent<Image>().enabled =true;
            landscapeBackground.GetComponent<Image>().enabled = false;

            portretButtons.SetActive(true);
            landscapeButtons.SetActive(false);

            TitleRoot.transform.localPosition = titlePositionPortrait;
            TitleRoot.transform.localScale = titleScalePortrait;

            splParticl.transform.localScale = new Vector3(1f, 1f, 1f);

            for (int i = 0; i < portraitArray.Length; i++){
                portraitArray[i].SetActive(true);
            }

            for (int i = 0; i < landscapeArray.Length; i++) {
                landscapeArray[i].SetActive(false);
            }

			// currState was updated before this call, so the buttons of the new orientation are
			// set.
			SetFBButtons();

        }
        else if (state == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            mainCanvasScaler.matchWidthOrHeight = 0f;

            portretBackground.GetComponent<Image>().enabled = false;
			landscapeBackground.GetComponent<Image>().enabled = true;

			portretButtons.SetActive(false);
			landscapeButtons.SetActive(true);

            TitleRoot.transform.localPosition = titlePositionLandscape;
            TitleRoot.transform.localScale = titleScaleLandscape;

            splParticl.transform.localScale = new Vector3(1.673616f, 1.673616f, 1.673616f);

			for (int i = 0; i < landscapeArray.Length; i++) {
                landscapeArray[i].SetActive(true);
            }

			for (int i = 0; i < portraitArray.Length; i++) {
                portraitArray[i].SetActive(false);
            }

			SetFBButtons();
        }

    }

    /// <summary>
    /// загрузить карту
    /// </summary>
    public void GoToMapScene() {
        WSceneLoading.LoadScene("SceneMap");
    }


	public void ConnectToFacebook() {
		WSingletoneFacebook.Instance.CallFBLogIn();
		// The flag is set without calling SetFBButtons, so the buttons change on the next
		// once-per-second check, which may overwrite it from IsFbLoggedIn.
		fbLoggedIn = true;		
	}


 	public void LogOutFromFB() {
        string url = "https://www.facebook.com/examplepage/";
        Application.OpenURL(url);
    }



	public void CheckFbLogin() {
		if(WSingletoneFacebook.Instance.IsFbLoggedIn()) {		
			fbLoggedIn = true;
		} else {
			fbLoggedIn = false;
		}
		// Called from Awake while currState is still NONE, this sets the landscape buttons.
		SetFBButtons();
	}



	IEnumerator FbCoroutine() {
		yield return new WaitForSeconds(1f);
		CheckFbLogin();
		// Restarting itself by name makes the check repeat about every second for as long as this
		// component runs; each call to CheckFbLoginCoroutine starts another such chain.
		StartCoroutine("FbCoroutine");
	}

	public void CheckFbLoginCoroutine() {
		StartCoroutine("FbCoroutine");
	}



	void SetMusic() {
		if (WPlayer.isMusicOff) {
			WSingletoneAudioController.Instance.MuteMusic();
		} else {
			WSingletoneAudioController.Instance.UnMuteMusic();
		}

		if (WPlayer.isSoundOff) {
			WSingletoneAudioController.Instance.MuteSound();
		} else {
			WSingletoneAudioController.Instance.UnMuteSound();
		}

		// firstGameEnter is false only before the first Awake in the process, so musicMapStart
		// plays then and not on later visits to this scene.
		if(!firstGameEnter){
			WSingletoneAudioController.Instance.PlayMusic("musicMapStart");
		}
	}



	void SetFBButtons() {

		// Any state other than PORTRAIT, NONE included, uses the landscape buttons; the other
		// orientation's pair is left as it was.
		if (currState == WSceneController.ScreenOrientationState.PORTRAIT) {
			if (fbLoggedIn) {
				portretLogIn.gameObject.SetActive(false);
				portretLogOut.gameObject.SetActive(true);
			} else {
				portretLogIn.gameObject.SetActive(true);
				portretLogOut.gameObject.SetActive(false);
			}
		} else {
			if (fbLoggedIn) {
				landscapeLogIn.gameObject.SetActive(false);
				landscapeLogOut.gameObject.SetActive(true);
			} else {
				landscapeLogIn.gameObject.SetActive(true);
				landscapeLogOut.gameObject.SetActive(false);
			}
		}
	}

}
