/*
 * Shows a localized info message with a close button and clears the flag that led to it when
 * closed. OnShow shrinks the popup to 0.63 for the garden's first-stars case, plays the in
 * animation and looks up the text with param[0] as key. ClosePopup hides it and, in SceneGarden,
 * hides the third tutorial object and clears isFirstStarsCollected, or in SceneMap clears
 * showGardenButtonInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WPopupGardenButtonInfo : WPopup
{
    public Text txt;
    public Button closeButton;
    public GameObject popupRoot;
    Animator animator;

    public override void Hide()
    {
        ClosePopup ();
    }

    public override void OnEndAnimation()
    {
            
    }

    public override void OnShow(object[] param)
    {
        if (WSceneGarden.isFirstStarsCollected)
        {
            popupRoot.transform.localScale = new Vector3(0.63f,0.63f,0.63f);
        }
     
        // The animator is kept in a field because the close delegate plays the out animation on it
        // later.
        animator =  GetComponent<Animator>();
        animator.Play("PopupGardenButtonInfo_in");

        string key = param[0].ToString();
        txt.GetComponent<Text>().text = WLocalization.Get(key);
        UnityEngine.Events.UnityAction callNo = delegate {
          animator.Play("PopupGardenButtonInfo_out"); 
        };
        closeButton.onClick.AddListener(callNo);
    }

    public void ClosePopup()
    {
        WSingletonePopupController.Instance.HidePopup (WSingletonePopupController.PopupType.PopupGardenButtonInfo);

        if (SceneManager.GetActiveScene().name == "SceneGarden" && WSceneGarden.isFirstStarsCollected)
        {
            WSceneGarden.Instance.tutorialObject3.SetActive(false);
            WSceneGarden.isFirstStarsCollected = false;
        }

        if (SceneManager.GetActiveScene().name == "SceneMap" && WSceneMap.showGardenButtonInfo)
        {
            WSceneMap.showGardenButtonInfo = false;
        }
    }

}
