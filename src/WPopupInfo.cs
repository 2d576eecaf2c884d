using UnityEngine;
using UnityEngine.UI;

// Jednostavna skripta koja se koristi samo za prikaz poruke u slucajevima kada nema dovoljno PT-a za Purchase, ili ne moze da se koristi dugme zbog neispunjenosti there conditions
public class WPopupInfo : WPopup
{
    public Button closePopupButton; // button to return to game
    public Button okPopupButton;
    public Text title;
    public Text info; // text that shows content of the info (from string table)
    public GameObject weasel;
    public GameObject gold;
    private Animator animator;
    public enum InfoType
    {
        INFO,
        PURCHASE
    }
    public override void Hide()
    {
        ClosePopup();
    }

    public override void OnEndAnimation()
    {
        // body can be empty
    }

    // funkcija za zatvaranje popup-a
    private void ClosePopup()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupInfo);
    }

    // inicijalizacija poput-a za info, primljeni parametar je id stringa iz string tabele koji se unosi sa InfoKEy polja 
    public override void OnShow(object[] param)
    {
        animator = GetComponent<Animator>();
        animator.Play("PopupInfo_in");
        InfoType infoType;
        if (param.Length < 3)
        {
            infoType = InfoType.INFO;
        }
        else
        {
            infoType = (InfoType)param[2];
        }

        switch (infoType)
        {
            // Only the matching icon is switched on; neither is switched off, so one left on from
            // an earlier showing stays visible.
            case InfoType.INFO:
                weasel.SetActive(true);
                break;
            case InfoType.PURCHASE:
                gold.SetActive(true);
                break;
        }
        this.title.text = param[0].ToString();
        this.info.text = param[1].ToString(); // postavljanje dobavljenog teksta u prazan text label unutar popup-a
        // sakcja za ugasi popup dugme
        UnityEngine.Events.UnityAction closeAction = () =>
        {
            animator.Play("PopupInfo_out");
        };
        // Both buttons only start the out-animation; the popup closes afterwards through Hide.
        closePopupButton.onClick.RemoveAllListeners();
        okPopupButton.onClick.RemoveAllListeners();
        closePopupButton.onClick.AddListener(closeAction);
        okPopupButton.onClick.AddListener(closeAction);
        WDebug.Log("OnSHow info Popup");
    }
}
