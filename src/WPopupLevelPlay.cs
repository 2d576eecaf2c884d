/*
 * Shows the pre-level popup: the level number, a description and icon for the current level type,
 * the stars already earned and, when allowed, a leaderboard of up to ten entries. Closing and the
 * OK button both play the same out animation and store the action that OnEndAnimation runs once
 * the animation ends. Depending on the action and the active scene, that means hiding the popup,
 * returning to the map or loading the game scene. While the popup is visible, Update repositions
 * the leaderboard when the screen orientation changes and fades leaderboard entries by their
 * distance from the view's centre.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WPopupLevelPlay : WPopup
{
    public Button                       closePopupButton;
    public Button                       okPopupButton;
    int                                 numberOfLevel;
    public Button                       addFriendsButton;
    public Text                         levelNum;
    public Text                         connectText;

    public Animator                     popUpAnimator;
    public GameObject                   particelEffect;
    public Text                         descriptionText;
    public Transform                    stars;
    public GameObject                   friendsScrollViewRoot;
    public GameObject                   friendsRoot;
    public GameObject                   friendPrefab;
    public GameObject                   mePrefab;
    private System.Action               onEndAnimationAction;
    public Image                        levelTypeImage;
    public Sprite[]                     levelTypeSprites;
    /// <summary>
    /// Starts as LANDSCAPE, so in landscape the first Update finds no change and the layout set in
    /// the prefab is kept.
    /// </summary>
    WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.LANDSCAPE;

    void Update()
    {
        WSceneController.ScreenOrientationState newState = WSceneController.Instance.GetState();
        if (currState != newState)
        {
            currState = newState;
            OnChangeState();
        }
        FadeEndFriends();
    }

    /// <summary>
    /// Alpha is 1 inside half the view width from the centre, 0 beyond a full width, and falls
    /// linearly in between. With half width 100, an entry at distance 150 gets (150 - 200) / 100 *
    /// -1 = 0.5.
    /// </summary>
    void FadeEndFriends()
    {
        float viewHalfWidth = friendsScrollViewRoot.GetComponent<RectTransform>().rect.width / 2;

        for (int i = 0; i < friendsRoot.transform.childCount; i++)
        {
            // Both positions are taken in the scroll view's local space, so the distance is
            // measured along the view's own x axis.
            float viewContentCenterPos = friendsScrollViewRoot.transform.localPosition.x;
            float friendX = friendsScrollViewRoot.transform.InverseTransformPoint(friendsRoot.transform.GetChild(i).transform.position).x;
            float distance = System.Math.Abs(viewContentCenterPos - friendX);
            float alpha = 0;

            if (distance - viewHalfWidth < 0f)
            {
                alpha = 1;
            }
            else if (distance - (viewHalfWidth * 2) > 0)
            {
                alpha = 0;
            }
            else
            {
                alpha = (distance - (viewHalfWidth * 2)) / viewHalfWidth * -1;
            }

            // Every child of friendsRoot must carry a CanvasGroup, or this line throws.
            friendsRoot.transform.GetChild(i).GetComponent<CanvasGroup>().alpha = alpha;
        }
    }

    public override void Hide()
    {
        ClosePopup();
    }

    public override void OnEndAnimation()
    {
        WDebug.Log("popupPlay OnEndAnim" + descriptionText.text);
        // onEndAnimationAction is set by ClosePopup or by the OK button before the out animation
        // plays; if neither ran, this throws.
        onEndAnimationAction.Invoke();

    }


    /// <summary>
    /// On the map scene the popup only needs to go away. From any other scene, closing also loads
    /// the map.
    /// </summary>
    private void ClosePopup()
    {
        if (SceneManager.GetActiveScene().name == "SceneMap")
            onEndAnimationAction = BtnClose;
        else
            onEndAnimationAction = LoadMap;
        popUpAnimator.Play("PlayLevelPopup_out2");
    }

    //when popup comes out
    public override void OnShow(object[] param)
    {
        // param[0] must hold the level number. The leaderboard and the stars are keyed by this
        // value, while the description and icon come from WMetaData's current level type.
        numberOfLevel = System.Convert.ToInt32(param[0]);
        levelNum.text = WLocalization.Get("pop_level_play_level") + " " + numberOfLevel.ToString();
        LevelType thisType = WMetaData.GetCurrentLevelType();
        switch (thisType)
        {
            case LevelType.NONE:
                descriptionText.text = WLocalization.GetWithoutCaps("level_description_none");
                break;
            case LevelType.DESTROY_ALL:
                descriptionText.text = WLocalization.GetWithoutCaps("level_description_destroy_all");
                break;
            case LevelType.TIMED:
                descriptionText.text = WLocalization.GetWithoutCaps("level_description_timed");
                break;
            case LevelType.DRAGONFLY:
                descriptionText.text = WLocalization.GetWithoutCaps("level_description_dragonfly");
                break;
            case LevelType.DESMOND:
                descriptionText.text = WLocalization.GetWithoutCaps("level_description_desmond");
                break;
            default:
                break;
        }

        // Relies on levelTypeSprites having one sprite per LevelType value, in the same order as
        // the enum's integer values.
        levelTypeImage.sprite = levelTypeSprites[(int)thisType];

        SetButtons();
        SetStars();
			
        // The leaderboard is built from level 11 on, or for any level once the player is logged in
        // to Facebook.
        if (numberOfLevel >= 11 || WSingletoneFacebook.Instance.IsFbLoggedIn())
            SetFriends();
        WDebug.Log("OnSHow PopupPlayLevel");
    }

    /// <summary>
    /// Turns on the first child of the first starsCollected star slots. If the level has no saved
    /// score, nothing is changed.
    /// </summary>
    void SetStars()
    {
        LevelStats levelStats = new LevelStats(0, 0);
        if (WPlayer.GetLevelScores().TryGetValue(numberOfLevel, out levelStats))
        {
            for (int i = 0; i < levelStats.starsCollected; i++)
            {
                stars.GetChild(i).GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Add friends starts the Facebook login and reloads ScenePlay, hiding this popup after the
    /// load. OK stores BtnGoToGameScene to run once the out animation ends.
    /// </summary>
    void SetButtons()
    {
        UnityEngine.Events.UnityAction addFriendsAction = () => {
            WSingletoneFacebook.Instance.CallFBLogIn();
            WSceneLoading.LoadScene("ScenePlay", () => { WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLevelPlay); });
        };
        connectText.text = WLocalization.Get("connect");
        addFriendsButton.onClick.AddListener(addFriendsAction);
        UnityEngine.Events.UnityAction closeAction = () => { Hide(); };
        closePopupButton.onClick.AddListener(closeAction);
        UnityEngine.Events.UnityAction okAction = () => {
            popUpAnimator.Play("PlayLevelPopup_out2");
            onEndAnimationAction = BtnGoToGameScene;
        };
        okPopupButton.onClick.AddListener(okAction);

        // Uses WMetaData.currentLevel here, not numberOfLevel, to hide the connect button on level
        // 1.
        if (WMetaData.currentLevel == 1 || WSingletoneFacebook.Instance.IsFbLoggedIn())
            addFriendsButton.gameObject.SetActive(false);
        else
            addFriendsButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides this popup first, then hides the level complete popup once the map scene has loaded.
    /// </summary>
    private void LoadMap() {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLevelPlay);
        WSceneLoading.LoadScene("SceneMap", () => { WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLevelComplete); });
    }

    /// <summary>
    /// Portrait enlarges the leaderboard by 1.2 and lifts it 200 units. Landscape restores scale 1
    /// at the origin.
    /// </summary>
    void OnChangeState()
    {
        if (currState == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            friendsScrollViewRoot.transform.localScale = new Vector3(1, 1, 1);
            friendsScrollViewRoot.transform.localPosition = new Vector2(0, 0);
        }
        if (currState == WSceneController.ScreenOrientationState.PORTRAIT)
        {
            friendsScrollViewRoot.transform.localScale = new Vector3(1.2f, 1.2f, 1);
            friendsScrollViewRoot.transform.localPosition = new Vector2(0, 200);
        }
    }

    /// <summary>
    /// Sets both the current level and the map's last played level before loading, so the game
    /// scene and a later return to the map see the chosen level.
    /// </summary>
    public void BtnGoToGameScene()
    {
        WMetaData.currentLevel = numberOfLevel;
        WSceneMap.lastPlayedLevel = numberOfLevel;
		WSceneLoading.LoadScene("SceneGame", () => { BtnClose(); });
    }

    public void BtnClose()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLevelPlay);
    }

    /// <summary>
    /// Collects the app-using friends who have a score on this level and adds the player if a saved
    /// score exists. It pads the list to ten with fake friends, sorts by score, keeps the top ten
    /// and instantiates one entry per user under friendsRoot.
    /// </summary>
    public void SetFriends() {
        List<WFBUser> friends = new List<WFBUser>();

        foreach (var item in WPlayer.listFBFriendsUsingApp) {
            int score = 0;
            if (item.Value.levelsScores.TryGetValue(numberOfLevel, out score)) {
                friends.Add(item.Value);
            }
        }

        LevelStats myStats = new LevelStats(0, 0);
        if (WPlayer.GetLevelScores().TryGetValue(numberOfLevel, out myStats)) {
            // Replaces the player's whole levelsScores dictionary with one holding only this
            // level's points, which is the key the sort below reads.
            Dictionary<int, int> tempDict = new Dictionary<int, int>();
            tempDict.Add(numberOfLevel, myStats.pointsCollected);
            WPlayer.myFBUser.levelsScores = tempDict;
            friends.Add(WPlayer.myFBUser);
        }

        // count is read once, so the loop fills exactly up to ten. With 3 real entries it adds
        // fakeFriends[0] through [6]. With ten or more it adds none.
        for (int i = 0, count = friends.Count; i < 10 - count; i++) {
            friends.Add(WPlayer.fakeFriends[i]);
            WDebug.Log("fake friend added = " + i);
        }

        WDebug.Log("fakeFriends.Count = " + WPlayer.fakeFriends.Count);
        WDebug.Log("friends.Count = " + friends.Count);

        int myIndexInOrdered = 0;
        // Every user in the list, fakes included, needs a score for numberOfLevel, or the lookup
        // throws. myIndexInOrdered is taken before trimming, so it is the player's rank among all
        // the entries.
        List<WFBUser> ordered = friends.OrderByDescending(user => user.levelsScores[numberOfLevel]).ToList();
        myIndexInOrdered = ordered.IndexOf(WPlayer.myFBUser);

        // Trims ordered, so the loop below builds the top ten entries.
        if (ordered.Count > 10)
            ordered.RemoveRange(10, ordered.Count - 10);

        int myIndex = 0;
        bool isIn = false;

        for (int i = 0; i < ordered.Count; i++) {
            GameObject friend;
            // Picks the player's prefab by matching fbName. The rank override below instead checks
            // by reference.
            if (ordered[i].fbName.Equals(WPlayer.myFBUser.fbName)) {
                friend = Instantiate(mePrefab);
                WDebug.Log("me = " + (i + 1));
                myIndex = i;
                isIn = true;
            }
            else {
                friend = Instantiate(friendPrefab);
            }

            Sprite avatarSprite = new Sprite();
            friend.name = ordered[i].fbName;
            friend.transform.SetParent(friendsRoot.transform);
            friend.transform.localScale = new Vector3(1, 1, 1);
            friend.transform.localPosition = new Vector3(1, 1, 1);
            friend.transform.localRotation = Quaternion.identity;

            if (ordered[i].profilePictureSprite != null)
                avatarSprite = ordered[i].profilePictureSprite;
            else
                avatarSprite = WAFacebook.GetRandomAvatarImage();

            WFriendHighScore item = friend.GetComponent<WFriendHighScore>();
            item.avatarImage.sprite = avatarSprite;
            item.name = ordered[i].fbName;
            item.playerName.text = ordered[i].fbName;
            item.score.text = ordered[i].levelsScores[numberOfLevel].ToString();
            item.redniBroj.GetComponent<Text>().text = (i + 1).ToString();

            if (ordered[i] == WPlayer.myFBUser)
                friend.GetComponent<WFriendHighScore>().redniBroj.GetComponent<Text>().text = (myIndexInOrdered + 1).ToString();

            item.index = i;
            item.SetRank();
        }

        // Shifts the content left to bring the player's entry into view. For example, myIndex 3
        // moves it 4 units, while index 0 or 9 moves it by the index itself.
        if (myIndex != 0 && myIndex != 9)
            friendsRoot.transform.Translate((-myIndex - 1) * 1f, 0, 0);
        else
            friendsRoot.transform.Translate(-myIndex * 1f, 0, 0);
    }
}
