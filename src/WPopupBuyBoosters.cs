/*
 * Offers one booster for gold. OnShow reads a name such as "booster2", sets the booster's picture,
 * title, description and price, and binds the confirm button to a purchase. A purchase either
 * removes the gold with AfterPurchase as the callback or, when gold is short, opens the buy-gold
 * popup. A successful callback grants that booster for the current level, updates the HUD and
 * plays the closing animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WPopupBuyBoosters : WPopup
{
    public Button okPopupButton;
    public Text infoText;
    public GameObject boosterImage;
    public Text boosterNameText;
    public Sprite booster1Sprite;
    public Sprite booster2Sprite;
    public Sprite booster3Sprite;
    public Text buttonText;

    private string boosterName;
    private int currentBoosterIndex;

    /// <summary>
    /// This price stays only when the name matches none of the known boosters; each known name
    /// overwrites it on every show.
    /// </summary>
    int boostersPrice = 39;

    public override void OnShow(object[] param)
    {
        boosterName = param[0].ToString();
        // The index is the character at position 7, so "booster3" gives 3. A name shorter than
        // eight characters makes the indexer throw, and a non-digit at that position makes
        // int.Parse throw.
        currentBoosterIndex = int.Parse(boosterName[7].ToString());
        SetSpriteAndInfoText(boosterName);

        switch (boosterName)
        {
            case "booster1":
                boosterNameText.GetComponent<Text>().text = "SUPERSTORM";
                boosterNameText.GetComponent<WLocalizationElement>().localizedKey = "superstorm";
                boostersPrice = 49;
                break;

            case "booster2":
                boosterNameText.GetComponent<Text>().text = "THUNDERBOLT";
                boosterNameText.GetComponent<WLocalizationElement>().localizedKey = "thunderbolt";
                boostersPrice =  25;
                break;
            case "booster3":
                boosterNameText.GetComponent<Text>().text = "SHOCKWAVE";
                boosterNameText.GetComponent<WLocalizationElement>().localizedKey = "shockwave";
                boostersPrice = 25;
                break;
            default:
                break;
        }

        buttonText.GetComponent<Text>().text = boostersPrice.ToString();
        // The lambda reads the boosterName field at press time, so a press buys whichever booster
        // was shown last.
        UnityAction buttonAction = () => { BuyBooster(boosterName); };
        // The last show's listener is removed, so showing the popup again buys once per press.
        okPopupButton.onClick.RemoveAllListeners();
        okPopupButton.onClick.AddListener(buttonAction);
    }
    public void AnimationAction()
    {
        Hide();
    }

    void BuyBooster(string boosterName)
    {
        // Gold is checked locally first; the removal callback still reports on its own whether the
        // server sync succeeded.
        if (WPlayer.GetPlayerGold()>= boostersPrice)
        {
            WPlayer.RemovePlayerGold(boostersPrice, boosterName, AfterPurchase);
        }else
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBuyGold , new object[] { "PopupBuyBooster" } );
        }
       
    }

    
    void AfterPurchase(bool connect, bool sync)
    {
        // The loading popup is hidden on every outcome, before the result is handled.
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);

        // A server that cannot be reached shows a connection error. A server that was reached but
        // did not sync sends the player to the buy-gold popup with the same origin tag as the
        // not-enough-gold path.
        if (!connect)
        {
           

            WDebug.Log("goldsync Db connection failed");
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, new object[] { WLocalization.Get("failed"), WLocalization.Get("connection_problem") });
        }
        else if (!sync)
        {
          

            WDebug.Log("goldsync Sync failed (probao da potrosi zlato koje nema)");
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBuyGold , new object[] { "PopupBuyBooster" });
        }
        else
        {
            WDebug.Log("goldsync success");
            // The index parsed in OnShow picks the booster. Each case passes the booster number, 3
            // and the current level to the player store, clicks that HUD booster and refreshes its
            // image. Any other index grants nothing but still closes the popup.
            switch (currentBoosterIndex)
            {
                case 1:
                    {
                        WPlayer.UpdatePlayerBoosters(1, 3, WMetaData.currentLevel);
                        WHUD.instance.BoosterButtonClicked(1);
                        WHUD.instance.RefreshBoosterImages(1);
                        break;
                    }

                case 2:
                    {
                        WPlayer.UpdatePlayerBoosters(2, 3, WMetaData.currentLevel);
                        WHUD.instance.BoosterButtonClicked(2);
                        WHUD.instance.RefreshBoosterImages(2);
                        break;
                    }

                case 3:
                    {
                        WPlayer.UpdatePlayerBoosters(3, 3, WMetaData.currentLevel);
                        WHUD.instance.BoosterButtonClicked(3);
                        WHUD.instance.RefreshBoosterImages(3);
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
            // Only the success branch plays the exit animation; both failure branches leave this
            // popup open.
            GetComponent<Animator>().Play("BuyMoreBoosters_out");
        }
    }

    /// <summary>
    /// An unknown name leaves the previous picture and text in place.
    /// </summary>
    void SetSpriteAndInfoText(string boosterName)
    {
        switch (boosterName)
        {
            case "booster1":
                boosterImage.GetComponent<Image>().sprite = booster1Sprite;
                infoText.GetComponent<Text>().text = "Destroys half of the marbles on the screen!";
                infoText.GetComponent<WLocalizationElement>().localizedKey = "superstorm_info";
                break;
            case "booster2":
                boosterImage.GetComponent<Image>().sprite = booster2Sprite;
                infoText.GetComponent<Text>().text = "Destroys all the marbles in its way!";
                infoText.GetComponent<WLocalizationElement>().localizedKey = "thunderbolt_info";
                break;
            case "booster3":
                boosterImage.GetComponent<Image>().sprite = booster3Sprite;
                infoText.GetComponent<Text>().text = "Blasts all the marbles within a radius!";
                infoText.GetComponent<WLocalizationElement>().localizedKey = "shockwave_info";
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Hide closes the popup through the popup controller directly, without playing the exit
    /// animation.
    /// </summary>
    public override void Hide()
    {
        ClosePopup();
    }

  

    public void ClosePopup()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupBuyBoosters);
    }

    public override void OnEndAnimation()
    {
       
    }
}
