using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

//Script is attached to PopupInviteFriends object in SceneFacebook
public class WPopupInviteFriends : WPopup
{
    public Button closePopupButton;     // button to close popup
    public Button inviteButton;
    public Toggle selectAllButton;      // button to select all / deselect all friends
    public GameObject friendPrefab;     // prefab that contains user data
    public GameObject allFriensRootList;// parent of prefabs sotred in one list/scrollView
    private GridLayoutGroup friendsLayoutGroupComponent;
    public GameObject popupRoot;
    public InputField searchInput;
    public GameObject noFriends;
    private Animator animator;
    private bool clicked;
    /// <summary>
    /// checkedFriends counts ticked friends and friendsCount the shown ones; the select-all toggle
    /// compares the two.
    /// </summary>
    private int checkedFriends = 0;
    private int friendsCount = 0;
    private float scale = 0.7137268f;                                                        // scale for layout
    private WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.NONE;// idikates current state of layout
    private List<WFBUser> initialfriendsList = new List<WFBUser>();

    /// <summary>
    /// Polls orientation each frame and relayouts only on change, and keeps invite disabled with
    /// nothing ticked.
    /// </summary>
    private void Update()
    {
        WSceneController.ScreenOrientationState screenState = WSceneController.Instance.GetState();
        if (currState != screenState)
        {
            currState = screenState;
            OnChangeState();
        }

        if (checkedFriends == 0)
        {
            inviteButton.interactable = false;
        }
        else
        {
            inviteButton.interactable = true;
        }
    }

    private void OnChangeState()
    {
        if (currState == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            friendsLayoutGroupComponent.cellSize = new Vector2(240, 66);                                    // change of cell size
            popupRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(861, 662);                              // change of popup Size
            popupRoot.transform.localScale = new Vector3(1, 1, 1);
        }
        if (currState == WSceneController.ScreenOrientationState.PORTRAIT)
        {
            friendsLayoutGroupComponent.cellSize = new Vector2(360, 80);                                    // change of cell size
            popupRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(861, 1120);                              // change of popup Size
            // Portrait uses a taller popup shrunk by the scale factor to fit the width.
            popupRoot.transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    // function used for closing the popup
    public override void Hide()
    {
        ClosePopup();
    }

    public override void OnEndAnimation()
    {
    }

    // function used for initialization of popup and buttons
    public override void OnShow(object[] param)
    {
        friendsLayoutGroupComponent = allFriensRootList.GetComponent<GridLayoutGroup>();
        // Applies the layout immediately, since Update only relayouts after a state change.
        OnChangeState();
        animator = GetComponent<Animator>();
        animator.Play("InviteFriendsPopup_in");
        // True means select-all changes come from the user; ToggleStateChange sets it false before
        // syncing the toggle itself.
        clicked = true;
        checkedFriends = 0;
        friendsCount = 0;
        UnityEngine.Events.UnityAction closeAction = () =>
        {
            animator.Play("InviteFriendsPopup_out");
        };
        // OnShow runs again on a popup already open, so the listeners of the last show go first.
        closePopupButton.onClick.RemoveAllListeners();
        closePopupButton.onClick.AddListener(closeAction);
        UnityEngine.Events.UnityAction inviteAction = () =>
        {
            InviteFriends();
        };
        inviteButton.onClick.RemoveAllListeners();
        inviteButton.onClick.AddListener(inviteAction);
        WDebug.Log("OnSHow invite friends popup");
        StartCoroutine(FillList2()); // start of couroutine for filling list as scroolView which should contain all user friends
    }

    // function used to close popup
    private void ClosePopup()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupInviteFriends);
    }

    // method for enabling friends  from list asf un active firends
    private void EnableFriendsFields(List<WFBUser> list)
    {
        HideAllFields();
        for (var i = 0; i < list.Count; i++)
        {
            EnableFriendField(allFriensRootList.transform.GetChild(i).gameObject, list[i]);
        }
    }

    // method for hiding all friends which are shown previously due to filtering
    private void HideAllFields()
    {
        var count = allFriensRootList.transform.childCount;
        for (var i = 0; i < count; i++)
        {
            allFriensRootList.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    // method for  enabling a shown  friend
    private void EnableFriendField(GameObject friendField, WFBUser fbUser)
    {
        friendField.name = fbUser.fbName;
        friendField.GetComponent<WFBFriend>().friend = fbUser;
        friendField.SetActive(true);
        // MyStart is called after activation so the field refreshes for the newly assigned friend.
        friendField.GetComponent<WFBFriend>().MyStart();
    }

    private IEnumerator FillList()
    {
        yield return null;
    }

    // couroutine for waiting untill friends data is gathered, and after that resume operation
    private IEnumerator FillList2()
    {
        WDebug.Log("FillList");
        // Polls every 0.3 seconds until friends load, showing the empty state meanwhile.
        while (!WAFacebook.invitableFriendsLoaded)
        {
            noFriends.SetActive(true);
            inviteButton.GetComponent<Button>().interactable = false;
            yield return new WaitForSeconds(0.3f);
        }
        initialfriendsList = GetMax50RndFriends();
        // All shown friends start as ticked, so both counters begin equal.
        checkedFriends = friendsCount = initialfriendsList.Count;
        yield return new WaitForSeconds(0.1f);
        EnableFriendsFields(initialfriendsList);
        if(initialfriendsList.Count == 0)
        {
            noFriends.SetActive(true);
            inviteButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            noFriends.SetActive(false);
            inviteButton.GetComponent<Button>().interactable = true;
        }
    }

    // method for getting random 50 friends
    public static List<WFBUser> GetMax50RndFriends()
    {
        var max = 50;
        List<WFBUser> ret = new List<WFBUser>();
        List<WFBUser> rawFriendsList = WPlayer.listInvitableFBUFriends;
        for (int i = 0; i < rawFriendsList.Count; ++i)
        {
            if (!WPlayer.IsFriendBannedInvite(rawFriendsList[i].fbID))
            {
                ret.Add(rawFriendsList[i]);
            }
        }

        if (ret.Count <= max)
        {
            return ret;
        }

        System.Random rnd = new System.Random();
        // Orders by a random key and takes 50, giving a random subset without repeats.
        return ret.OrderBy(x => rnd.Next()).Take(max).ToList();
    }

    // method for inviting friends after clicking on invite button
    // gathering selected friends facebookIDs from list
    public void InviteFriends()
    {
        List<string> appInvitableFriendsIDs = new List<string>();
        var count = allFriensRootList.transform.childCount;
        for (var i = 0; i < count; i++)
        {
            // Only active, ticked fields are invited, so friends hidden by a search are skipped
            // even if ticked.
            if (i > -1 && i < count
                && allFriensRootList.transform.GetChild(i).transform.GetChild(2).GetComponent<Toggle>().isOn
                && allFriensRootList.transform.GetChild(i).gameObject.activeInHierarchy)// adds friends only if is toggled
            {
                appInvitableFriendsIDs.Add(allFriensRootList.transform.GetChild(i).GetComponent<WFBFriend>().friend.fbID);
            }
        }
        if (appInvitableFriendsIDs.Count != 0)// if selected friends at least one
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLoading, null);
            WSingletoneFacebook.Instance.InviteFriends(appInvitableFriendsIDs);
        }
        else
        {
            WDebug.Log("On selected friends");
        }
        // The popup animates out whether or not anyone was invited.
        animator.Play("InviteFriendsPopup_out");
    }

    // method froperating filtering firends due to string in input field
    public void OnKeySearch()
    {
        HideAllFields();
        var count = 0;
        string keyword = searchInput.text;
        keyword = keyword.ToLower();
        // An empty search restores the first random list and marks all of it ticked again.
        if (searchInput.text.Equals(string.Empty))
        {
            checkedFriends = friendsCount = initialfriendsList.Count;
            EnableFriendsFields(initialfriendsList);
            return;
        }
        List<WFBUser> rawFriendslist = new List<WFBUser>();
        for (int i = 0; i < WPlayer.listInvitableFBUFriends.Count; ++i)
        {
            if (!WPlayer.IsFriendBannedInvite(WPlayer.listInvitableFBUFriends[i].fbID))
            {
                rawFriendslist.Add(WPlayer.listInvitableFBUFriends[i]);
            }
        }

        List<WFBUser> fbUsers = new List<WFBUser>();
        foreach (WFBUser friend in rawFriendslist)
        {
            var str = friend.fbName.ToLower();
            // Matches are case-insensitive substrings from the full list; only the first 50 fill
            // fields.
            if (str.Contains(keyword) && count < 50)
            {
                fbUsers.Add(friend);
                EnableFriendField(allFriensRootList.transform.GetChild(count).gameObject, friend);
                count++;
            }
        }
        // Every match counts as ticked, whatever state its toggle holds.
        checkedFriends = friendsCount = count;
    }

    // selects and deselct all friends if toggleAll is on/off
    public void CheckAllFriends()
    {
        WDebug.Log("CheckAllFriends selectAllButton.isOn = " + selectAllButton.isOn);
        // When select-all was changed by ToggleStateChange, the pass is skipped so individual
        // ticks are not overwritten; the flag is then reset.
        if (clicked)
        {
            if (selectAllButton.isOn)
            {
                foreach (Transform friendField in allFriensRootList.transform)
                {
                    if (friendField.gameObject.activeSelf)
                    {
                        friendField.transform.GetChild(2).transform.GetComponent<Toggle>().isOn = true;
                    }
                }
                checkedFriends = friendsCount;

            }
            else
            {
                foreach (Transform friendField in allFriensRootList.transform)
                {
                    if (friendField.gameObject.activeSelf)
                    {
                        friendField.transform.GetChild(2).transform.GetComponent<Toggle>().isOn = false;
                    }
                }
                checkedFriends = 0;
            }
        }
        clicked = true;
    }

    // if one toggle is off, toggleAll button has to be off too - if all friend's toggles are on, the toggle all isOn = true
    public void ToggleStateChange(Toggle toggle)
    {
        WDebug.Log("ToggleStateChange");
        if (toggle.isOn)
        {
            checkedFriends++;
            if (!selectAllButton.isOn && checkedFriends == friendsCount)
            {
                // Clearing clicked first stops CheckAllFriends from re-ticking or clearing every
                // field when select-all changes.
                clicked = false;
                selectAllButton.isOn = true;
            }
        }
        else
        {
            checkedFriends--;
            if (selectAllButton.isOn)
            {
                clicked = false;
                selectAllButton.isOn = false;
            }
        }
    }
}
