/*
 * Asks the player to confirm quitting the game. Close and No set close, and OK sets quit; each
 * plays the same out animation. When the animation ends, OnEndAnimation reads the flag and either
 * hides the popup or hides it and calls Application.Quit.
 */
using UnityEngine;
using UnityEngine.UI;

public class WPopupExitGame : WPopup 
{
	public Button closePopupButton;
	public Button okPopupButton;
    public Button noPopupButton;

    public bool close = false;
    public bool quit = false;
	
	public override void Hide()
	{
		ClosePopup();		
	}

	public override void OnEndAnimation() 
	{
		if (close)
		{
			Hide();
		}
		if (quit)
		{
            ClosePopup();
            Application.Quit();
        }
    }

    private void ClosePopup()
	{
		WSingletonePopupController.Instance.HidePopup (WSingletonePopupController.PopupType.PopupExitGame);
	}

	public override void OnShow(object[] param)
	{
        UnityEngine.Events.UnityAction closeAction = delegate 
        {
            close = true;
            GetComponent<Animator>().Play("PopupExitGame_out"); //out
        };
        closePopupButton.onClick.AddListener(closeAction);
        noPopupButton.onClick.AddListener(closeAction);
        
        UnityEngine.Events.UnityAction quitAction = delegate {
			quit = true;
            GetComponent<Animator> ().Play ("PopupExitGame_out");//out
        };
        okPopupButton.onClick.AddListener (quitAction);
	}
}
