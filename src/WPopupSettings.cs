/*
 * Runs the settings dialog. Each OnShow brings the sound and music toggles and the audio
 * controller into line with the player's stored flags. In "SceneGame" it also pauses the game and
 * shows the quit-level button, then wires all the buttons. Close and OK only start the out
 * animation, while Hide, quit-level and logout go through ClosePopup, which clears the pause and
 * asks the popup controller to remove this instance. Flipping a toggle writes the new state back
 * to WPlayer and to the audio controller.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WPopupSettings : WPopup
{
    
    public Button closePopupButton;
    public Button okPopupButton;

    public Button quitLevelButton;
    public Button logoutButton;
    
    public Toggle musicPopupButton;  // Music on/off button
    public Toggle soundPopupButton;  // Sound fx on/off button

    private bool notFromGame = true;

    public override void Hide()
    {
        ClosePopup();
    }

    public override void OnEndAnimation()
    {
    }

    void ClosePopup()
    {
        WMain.isGamePaused = false;
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupSettings);


    }

    /// <summary>
    /// The controller calls this on a fresh instance and calls it again if Settings is shown while
    /// already open, so every call re-runs the sync and adds the listeners again.
    /// </summary>
    public override void OnShow(object[] param)
    {
        if (!WPlayer.isSoundOff)
        {
            WSingletoneAudioController.Instance.UnMuteSound();
            // Clearing the trigger first leaves no pending "Toggle" from a previous show, so the
            // toggle's Animator starts from its default state.
            soundPopupButton.gameObject.GetComponent<Animator>().ResetTrigger("Toggle");
            soundPopupButton.isOn = true;

        }
        else
        {
            WSingletoneAudioController.Instance.MuteSound();
            // The off branch resets and then sets the trigger, so exactly one "Toggle" is pending
            // whatever was queued before.
            soundPopupButton.gameObject.GetComponent<Animator>().ResetTrigger("Toggle");
            soundPopupButton.gameObject.GetComponent<Animator>().SetTrigger("Toggle");
            // Toggle.isOn fires onValueChanged only when the value changes, and the listeners are
            // added further down, so on a new instance these assignments do not call
            // ChangeSoundSettings.
            soundPopupButton.isOn = false;
        }

        if (!WPlayer.isMusicOff)
        {
            WSingletoneAudioController.Instance.UnMuteMusic();
            musicPopupButton.gameObject.GetComponent<Animator>().ResetTrigger("Toggle");
            musicPopupButton.isOn = true;
        }
        else
        {
            WSingletoneAudioController.Instance.MuteMusic();
            musicPopupButton.gameObject.GetComponent<Animator>().ResetTrigger("Toggle");
            musicPopupButton.gameObject.GetComponent<Animator>().SetTrigger("Toggle");
            musicPopupButton.isOn = false;
        }

        // Only the in-level scene pauses the game and offers quitting the level; in every other
        // scene the quit button is hidden.
        if (SceneManager.GetActiveScene().name == "SceneGame")
        {
            WMain.isGamePaused = true;
            quitLevelButton.transform.gameObject.SetActive(true);
        }
        else
        {
            quitLevelButton.transform.gameObject.SetActive(false);
        }


       
        // These buttons do not hide the popup directly; they only play the "PopupSettings_out"
        // clip on this object's Animator, and OnEndAnimation here does nothing.
        UnityEngine.Events.UnityAction closePopupAction = () => {
            GetComponent<Animator>().Play("PopupSettings_out");
        };



        closePopupButton.onClick.AddListener(closePopupAction);
        okPopupButton.onClick.AddListener(closePopupAction);



        // ClosePopup runs first, so Settings is gone from the opened list and the pause is cleared
        // before the exit-level popup becomes the last opened one.
        UnityEngine.Events.UnityAction quitLevelPopup = () =>
        {
            ClosePopup();
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupExitLevel);
        };

        quitLevelButton.onClick.AddListener(quitLevelPopup);


        // Logs out of Facebook, resets the player's Facebook-linked state through WPlayer, then
        // closes the dialog.
        UnityEngine.Events.UnityAction logoutAction = () =>
        {
            WSingletoneFacebook.Instance.CallFBLogOut();
            WPlayer.FBLogoutReset();
            ClosePopup();
        };

        logoutButton.onClick.AddListener(logoutAction);


   

        // This code only ever turns the logout button on, when logged in and outside "SceneGame";
        // otherwise it keeps the active state it already has.
        if (WSingletoneFacebook.Instance.IsFbLoggedIn())
        {
            if (SceneManager.GetActiveScene().name != "SceneGame")
            {
                logoutButton.gameObject.SetActive(true);
            }
           
        }



        soundPopupButton.onValueChanged.AddListener(delegate { ChangeSoundSettings(); });
        musicPopupButton.onValueChanged.AddListener(delegate { ChangeMusicSettings(); });
    }

    /// <summary>
    /// Reads the toggle's new state, so an unchecked toggle mutes sound effects and stores
    /// isSoundOff = true.
    /// </summary>
    public void ChangeSoundSettings()
    {
        if (!soundPopupButton.isOn)
        {
            WSingletoneAudioController.Instance.MuteSound();
            WPlayer.isSoundOff = true;
        }
        else
        {

            WSingletoneAudioController.Instance.UnMuteSound();
            WPlayer.isSoundOff = false;
        }
    }

    /// <summary>
    /// Same pattern as the sound toggle, but for music and WPlayer.isMusicOff.
    /// </summary>
    public void ChangeMusicSettings()
    {
        if (!musicPopupButton.isOn)
        {
            WSingletoneAudioController.Instance.MuteMusic();
            WPlayer.isMusicOff = true;
        }
        else
        {
            WSingletoneAudioController.Instance.UnMuteMusic();
            WPlayer.isMusicOff = false;
        }
    }


    /// <summary>
    /// Starts loading the map scene and removes this popup; unlike ClosePopup, it leaves
    /// WMain.isGamePaused as it is.
    /// </summary>
    public void BtnGoToMapScene()
    {
        WSceneLoading.LoadScene("SceneMap");
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupSettings);
    }

}
