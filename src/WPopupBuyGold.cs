/*
 * Lists gold packages for purchase. OnShow records the opening screen's tag when a first parameter
 * is given, then fills one listed button per store package ID with its gold amount and price and
 * binds a buy action to it. Buying checks connectivity first, then passes the package ID, the
 * origin tag and a logging callback to the store; without a connection it shows an error popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class WPopupBuyGold : WPopup
{
    public GameObject goldPackage;
    public GameObject packagesRoot;
    public Button closePopupButton;
    public List<GameObject> goldPackageButtons;
    /// <summary>
    /// Keeps its last value when a later show passes no parameter.
    /// </summary>
    private string openedFrom = string.Empty;

    public override void Hide()
    {
        ClosePopup();
    }

    public override void OnEndAnimation()
    {
      
    }

    private void ClosePopup()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupBuyGold);
    }

    public override void OnShow(object[] param)
    {
        if(param!= null && param.Length > 0)
        {
            openedFrom = param[0].ToString();
        }
        // Each show adds another close listener, and none of them are removed; FillPackages puts
        // one buy listener on each package button.
        UnityAction closeAction = () => { GetComponent<Animator>().Play("PopupBuyGold_out"); };
        closePopupButton.onClick.AddListener(closeAction);
        FillPackages();
    }

   

    private void FillPackages()
    {
        
        int buttonIndex = 0;

        // Packages and buttons are paired in order, so the list must hold at least as many buttons
        // as the store has packages; any extra buttons keep their old contents.
        foreach (string packageID in WStoreController.Instance.ProductGoldPackages)
        {
            // Child 2 holds the gold amount text; child 3 is the buy button, and its first child
            // holds the price text.
            goldPackageButtons[buttonIndex].transform.GetChild(2).GetComponent<Text>().text = WStoreController.Instance.GetGoldAmountByPackageID(packageID).ToString();
            goldPackageButtons[buttonIndex].transform.GetChild(3).GetChild(0).GetComponent<Text>().text = WStoreController.Instance.GetPackageValueByID(packageID).ToString();
            AddActionListener(goldPackageButtons[buttonIndex].transform.GetChild(3).GetComponent<Button>(), packageID);
            buttonIndex++;
        }
    }

    void AddActionListener(Button button, string itemID)
    {
        // Clearing the listeners first keeps one buy action per button across repeated shows.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => { BuyPackage(itemID); });
    }

    void BuyPackage(string itemID)
    {
        if (WUtil.CheckInternetConnectivity())
        {
            WStoreController.Instance.BuyProduct(itemID, openedFrom,PurchaseCallback);
        }
        else
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, new object[] { WLocalization.Get("failed"), WLocalization.Get("connection_problem") });
        }
    }
    void PurchaseCallback()
    {
        WDebug.Log("PopupBuyGold - PurchaseCallback");
        
    }
}
