/*
 * Shows a friend picker used in three modes: sending lives, asking for lives and answering
 * friends' asks. OnShow sets the title and button text for the mode, binds the buttons and starts
 * FillList2. FillList2 waits for friends to load, builds a list of at most 50 users and fills
 * pre-existing child fields under allFriensRootList. Per-friend toggles and the select-all toggle
 * keep checkedFriends in step, and Update uses it to enable the send button. SendLives collects
 * the ids of checked, visible fields and sends them according to the mode.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WPopupSendLives : WPopup
{
    #region private members
    private float scale = 0.7137268f;
    /// <summary>
    /// Starts as NONE, which neither layout branch handles. The OnChangeState call in OnShow does
    /// nothing, and the first Update then sees a change and applies the real layout.
    /// </summary>
    private WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.NONE;
    #endregion

    #region public references
    public Button closePopupButton;
    public Button sendButton;
    public Toggle selectAllButton;
    public GameObject friendPrefab;
    public GameObject allFriensRootList;
    GridLayoutGroup friendsLayoutGroupComponent;
    public GameObject noFriends;
    public GameObject popupRoot;

    public Text title;
    public Text buttonText;

    #endregion

    #region private variables
    bool sendLives;
    /// <summary>
    /// Set false just before select-all is changed from code in ToggleStateChange, so a
    /// CheckAllFriends run caused by that change skips re-toggling every field and only resets the
    /// flag.
    /// </summary>
    bool clicked;
    /// <summary>
    /// Number of friend toggles currently on. Zero disables the send button every frame.
    /// </summary>
    int checkedFriends;
    int friendsCount;
    SendLivesState state;


    List<WFBUser> initialfriendsList = new List<WFBUser>();
    #endregion

    #region enum
    public enum SendLivesState { SendLives, AskForLives, AnswerAsks}
    #endregion


    #region implemented methods
    // Update is called once per frame
    void Update()
    {
        WSceneController.ScreenOrientationState screenState = WSceneController.Instance.GetState();
        if (currState != screenState)
        {
            currState = screenState;
            OnChangeState();
        }

        // This runs every frame, so it overrides the interactable state FillList2 sets once.
        if(checkedFriends == 0)
        {
            sendButton.interactable = false;
        }
        else
        {
            sendButton.interactable = true;
        }
    }

    void OnChangeState()
    {
        if (currState == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            friendsLayoutGroupComponent.cellSize = new Vector2(240, 66);
            popupRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(861, 662);
            popupRoot.transform.localScale = new Vector3(1, 1, 1);
        }
        if (currState == WSceneController.ScreenOrientationState.PORTRAIT)
        {
            friendsLayoutGroupComponent.cellSize = new Vector2(360, 80);
            popupRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(861, 1120);
            // Portrait uses a taller root and a larger grid cell, and shrinks the whole popup by
            // the scale factor.
            popupRoot.transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    public override void Hide()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupSendLives);
    }

    public override void OnEndAnimation()
    {
        
    }

    void ClosePopup()
    {
        GetComponent<Animator>().Play("SendLivesPopup_out");
    }

    public override void OnShow(object[] param)
    {
        friendsLayoutGroupComponent = allFriensRootList.GetComponent<GridLayoutGroup>();
        OnChangeState();
        clicked = true;
        checkedFriends = 0;
        friendsCount = 0;
        // param[0] must be a SendLivesState; the mode chosen here drives the labels, the list
        // contents and what SendLives sends.
        state = (SendLivesState)param[0];

        switch (state)
        {
            case SendLivesState.SendLives:
                title.text = WLocalization.Get("send_lives");
                buttonText.text = WLocalization.Get("send");
                break;
            case SendLivesState.AskForLives:
                title.text = WLocalization.Get("ask_for_lives");
                buttonText.text = WLocalization.Get("ask");
                break;
            case SendLivesState.AnswerAsks:
                title.text = WLocalization.Get("friends_asks");
                buttonText.text = WLocalization.Get("send");
                break;
            default:
                break;
        }
        UnityEngine.Events.UnityAction closeAction = () =>
        {
            ClosePopup();
        };
        closePopupButton.onClick.AddListener(closeAction);

        UnityEngine.Events.UnityAction sendAction = () =>
        {
            SendLives();
        };
        sendButton.onClick.AddListener(sendAction);

        WDebug.Log("OnSHow send lives popup");
        StartCoroutine(FillList2());
    }

    /// <summary>
    /// Assumes allFriensRootList has at least as many children as list entries. Children past the
    /// list stay hidden, and FillList2 never passes more than 50.
    /// </summary>
    void EnableFriendsFields(List<WFBUser> list)
    {
       HideAllFields();
        for (int i = 0; i < list.Count; i++)
        {
           
            EnableFriendField(allFriensRootList.transform.GetChild(i).gameObject, list[i]);
        }
    }

    void HideAllFields()
    {
        int count = allFriensRootList.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            allFriensRootList.transform.GetChild(i).gameObject.SetActive(false);
        }
    }


    void EnableFriendField(GameObject friendField, WFBUser fbUser)
    {
        friendField.name = fbUser.fbName;
        friendField.GetComponent<WFBFriend>().friend = fbUser;
        // The field is activated before MyStart so its setup runs on an active object with its
        // friend already assigned.
        friendField.SetActive(true);
        friendField.GetComponent<WFBFriend>().MyStart();
    }

    IEnumerator FillList()
    {
        yield return null;
    }

    IEnumerator FillList2()
    {
        WDebug.Log("FillList");
        // Polls every 0.3 s, showing the no-friends message and disabling send until friends have
        // loaded.
        while(!WAFacebook.cylevexFriendsLoaded)
        {
            noFriends.SetActive(true);
            sendButton.GetComponent<Button>().interactable = false;
            yield return new WaitForSeconds(0.3f);
            
        }
        
        
        switch (state)
        {
            case SendLivesState.SendLives:
                initialfriendsList = GetMax50RndFriends();
                // Both counts are set to the list size, so every listed friend starts counted as
                // checked.
                friendsCount = checkedFriends = initialfriendsList.Count;
                break;
            case SendLivesState.AskForLives:
                initialfriendsList = GetMax50RndFriends();
                friendsCount = checkedFriends = initialfriendsList.Count;
                break;
            case SendLivesState.AnswerAsks:

                // Ask senders are taken in stored order and looked up by id; entries beyond the
                // first 50 are skipped.
                foreach (string key in WPlayer.listFBAsksFromFriends)
                {
                    if (initialfriendsList.Count < 50)
                    {
                        initialfriendsList.Add(WPlayer.listFBFriendsUsingApp[key]);
                    }
                }

                friendsCount = checkedFriends = initialfriendsList.Count;

                break;
            default:
                break;
        }

        // The fields are enabled after a short 0.1 s wait.
        yield return new WaitForSeconds(0.1f);

        EnableFriendsFields(initialfriendsList);

        // if there is no friends hide send lives button
        if (initialfriendsList.Count == 0)
        {
            noFriends.SetActive(true);
            sendButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            noFriends.SetActive(false);
            sendButton.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Keeps friends not banned for the current mode; in other modes nothing is added. Up to 50 are
    /// returned in enumeration order. Above that, the list is shuffled by sorting on random keys
    /// and 50 are taken, so 80 eligible friends give a random 50.
    /// </summary>
    public List<WFBUser> GetMax50RndFriends()
    {
        int max = 50;
        List<WFBUser> orderedList = new List<WFBUser>();

        foreach (var item in WPlayer.listFBFriendsUsingApp)
        {
            switch (state)
            {
                case SendLivesState.SendLives:
                    if (!WPlayer.IsFriendBannedSendLives(item.Value.fbID))
                    {
                        orderedList.Add(item.Value);
                    }
                    break;
                case SendLivesState.AskForLives:
                    if (!WPlayer.IsFriendBannedAskForLives(item.Value.fbID))
                    {
                        orderedList.Add(item.Value);
                    }
                    break;
                default:
                    break;
            }
            
        }

        if (orderedList.Count <= max)
        {
            return orderedList;
        }
        else
        {
            var rnd = new System.Random();
            return orderedList.OrderBy(x => rnd.Next()).Take(max).ToList<WFBUser>();
        }

    }

    public void SendLives()
    {
        List<string> idsList = new List<string>();
        int childCount = allFriensRootList.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // Each field's toggle is its third child. Inactive fields left from a longer earlier
            // list are ignored even if their toggle is still on.
            if (i >-1 && i < childCount && allFriensRootList.transform.GetChild(i).transform.GetChild(2).GetComponent<Toggle>().isOn && allFriensRootList.transform.GetChild(i).gameObject.activeInHierarchy)
            {
                idsList.Add(allFriensRootList.transform.GetChild(i).GetComponent<WFBFriend>().friend.fbID);
            }
        }

        if (idsList.Count != 0)
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLoading, null);
            // Answering asks and sending both send lives, differing only in the flag; asking sends
            // requests instead.
            switch (state)
            {
                case SendLivesState.AnswerAsks:
                    WSingletoneFacebook.Instance.SendLifeToFriends(idsList.ToArray<string>(), true);
                    break;
                case SendLivesState.SendLives:
                    WSingletoneFacebook.Instance.SendLifeToFriends(idsList.ToArray<string>(), false);
                    break;
                case SendLivesState.AskForLives:
                    WSingletoneFacebook.Instance.SendAskForLifeToFriends(idsList.ToArray<string>());
                    break;
                default:
                    break;
            }
            
            WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);
            ClosePopup();
        }
        else
        {
            WDebug.Log("On selected friends");
        }
    }

    public void CheckAllFriends()
    {
        WDebug.Log("CheckAllFriends selectAllButton.isOn = " + selectAllButton.isOn);
        if (clicked)
        {
            if (selectAllButton.isOn)
            {
                foreach (Transform t in allFriensRootList.transform)
                {
                    if (t.gameObject.activeSelf)
                        t.transform.GetChild(2).transform.GetComponent<Toggle>().isOn = true;
                }
                // The count is assigned after the loop, so it ends at friendsCount or 0 regardless
                // of any per-toggle handlers that ran.
                checkedFriends = friendsCount;
                WDebug.Log("checkedFriends = " + checkedFriends + "; friendsCount = " + friendsCount);
            }
            else
            {
                foreach (Transform t in allFriensRootList.transform)
                {
                    if (t.gameObject.activeSelf)
                        t.transform.GetChild(2).transform.GetComponent<Toggle>().isOn = false;
                }
                checkedFriends = 0;
                WDebug.Log("checkedFriends = " + checkedFriends + "; friendsCount = " + friendsCount);
            }
        }
        clicked = true;

    }

    /// <summary>
    /// Example: with 3 friends all checked, unchecking one drops the count to 2 and clears
    /// select-all without unchecking the other two. Rechecking it restores 3 and turns select-all
    /// back on.
    /// </summary>
    public void ToggleStateChange(Toggle toggle)
    {
        WDebug.Log("ToggleStateChange");
        if (toggle.isOn)
        {
            checkedFriends++;
            WDebug.Log("checkedFriends = " + checkedFriends + "; friendsCount = " + friendsCount);
            if (!selectAllButton.isOn && checkedFriends == friendsCount)
            {
                clicked = false;
                selectAllButton.isOn = true;
            }
        }
        else
        {
            checkedFriends--;
            WDebug.Log("checkedFriends = " + checkedFriends + "; friendsCount = " + friendsCount);
            if (selectAllButton.isOn)
            {
                clicked = false;
                selectAllButton.isOn = false;
            }
        }
    }
    #endregion

    #region helpers
    string GetListInString(List<string> ids)
    {
        return string.Join(",", ids.ToArray());
    }
    #endregion
}
