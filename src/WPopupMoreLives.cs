/*
 * Shows the out-of-lives popup and lets the player refill lives with gold, a rewarded ad or
 * friends' gifts, while counting down to the next timed life. OnShow copies the refill start time
 * and life count. SetPopup then chooses between the gift list and the
 * timer/ask-friends/ad-and-purchase view, and SetButtons binds the button handlers. While the
 * timer view is up, CheckTimeOfLivesCoroutine ticks once per second. Each timed life or accepted
 * gift runs ScaleFullHeart, which raises the heart fill by one fifth and bumps currentLivesNum,
 * the displayed count. Gold and ad refills report back through callbacks that add lives and close
 * the popup through its out animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using Facebook.Unity;


public class WPopupMoreLives : WPopup
{
    #region public references

    //text
    public Text lives;
    public Text gold;
    public Text price;
    public Text timeLives;
    //root
    public GameObject noFriendsRoot;
    public GameObject friendsRoot;
    public GameObject friendBoxRoot;
    public GameObject timerRoot;
    public GameObject adBuyRoot;
    public GameObject friendBox;
    public GameObject backgroundRoot;
    //hearts
    public Image heartFull;
    public GameObject floatingHeart;
    public ParticleSystem hParticles;

    /// <summary>
    /// Displayed life count, which can lag WPlayer's real count while heart animations run;
    /// ScaleFullHeart increments it only after its fill tween ends, and CheckTimeOfLives compares
    /// it against 5 to decide when the timer stops.
    /// </summary>
    public int currentLivesNum;
    #endregion

    #region private references
    /// <summary>
    /// Kept so CheckTimeOfLives can stop its own loop once the displayed count reaches 5.
    /// </summary>
    private Coroutine timerCoroutine;
    public Animator mainAnimator;
    /// <summary>
    /// Friend ids of the gifts listed by SetFriends; AcceptLives credits one life per entry and
    /// sends a life back to each of them.
    /// </summary>
    private List<string> livesForAccepting;
    #endregion

    #region buttons
    public Button closePopupButton;
    public Button payButton;
    public Button watchAdButton;
    public Button acceptButton;
    public Button askFriendsButton;
    public Button buyGoldButton;
    #endregion


    #region private variables

    /// <summary>
    /// Local copy of the start of the current refill interval. It is read every tick and reset to
    /// now after each earned life, while WPlayer.last5LivesTime is advanced separately.
    /// </summary>
    string last5LivesTime;


    #endregion

    #region overided methods
    /// <summary>
    /// Refreshes gold and lives text every frame. The lives text shows the animated
    /// currentLivesNum, so it climbs in step with the heart fill rather than jumping.
    /// </summary>
    void Update()
    {
        gold.text = WPlayer.GetPlayerGold().ToString();
        lives.text = currentLivesNum.ToString();

        // The ad button follows ad availability every frame, so it appears as soon as the ad
        // controller reports a refill ad ready.
        if(WAdController.Instance.IsRefillAdReady())
        {
            watchAdButton.gameObject.SetActive(true);
        }
        else
        {
            watchAdButton.gameObject.SetActive(false);
        }

    }
    #endregion

    #region private methods
    IEnumerator CheckTimeOfLivesCoroutine()
    {
        while (true)
        {
            CheckTimeOfLives();
            yield return new WaitForSeconds(1);
        }
    }

    void CheckTimeOfLives()
    {
        // The stored time is a DateTime.ToString result parsed back with the current culture, so
        // both sides must use the same format.
        TimeSpan elapsed = DateTime.Now.Subtract(DateTime.Parse(last5LivesTime));
        double elapsedSeconds = elapsed.TotalSeconds;
        WDebug.Log("durationInSeconds = " + elapsedSeconds);
        WDebug.Log("WPlayer.last5LivesTime = " + WPlayer.last5LivesTime);
        // Once more than newLifeTime seconds have passed, one life is earned. The stored start
        // time is moved forward by exactly one interval rather than to now, so leftover seconds
        // carry into the next life.
        if (elapsedSeconds > WGameSettings.newLifeTime)
        {
            if (SceneManager.GetActiveScene().name != "SceneMap")
            {
                WPlayer.last5LivesTime = DateTime.Parse(WPlayer.last5LivesTime).AddSeconds(WGameSettings.newLifeTime).ToString();
                WPlayer.AddPlayerLives(1, "time");
            }

            // The fill animation and the local reset to now run even when the branch above is
            // skipped, so the countdown restarts either way.
            StartCoroutine(ScaleFullHeart());
            last5LivesTime = DateTime.Now.ToString();
            // With at least one life the ad and purchase row is no longer needed; SetPopup shows
            // it only at zero lives.
            if (WPlayer.GetPlayerLives() > 0)
            {
                SetAdAndPurchase(false);
            }
        }

        if (currentLivesNum < 5)
        {
            // Example: with newLifeTime 300 and 175 seconds elapsed, 125 seconds remain, shown as
            // "02:05". A non-positive remainder leaves the previous text in place.
            if ((WGameSettings.newLifeTime - elapsedSeconds) > 0)
            {
                TimeSpan timeLeft = TimeSpan.FromSeconds(WGameSettings.newLifeTime - elapsedSeconds);
                timeLives.text = new DateTime(timeLeft.Ticks).ToString("mm:ss");
            }
        }
        else
        {
            timeLives.text = WLocalization.Get("lives_full");
            // The check uses currentLivesNum, which ScaleFullHeart raises after its 0.2 s tween,
            // so the timer stops on the tick after the fifth heart has finished filling.
            StopCoroutine(timerCoroutine);
        }
    }
    #endregion


    #region override methods
    /// <summary>
    /// The Animator is fetched here because ClosePopup and ScaleFullHeart need it before any button
    /// can be pressed.
    /// </summary>
    public override void OnShow(object[] param)
    {
        last5LivesTime = WPlayer.last5LivesTime;
        mainAnimator = GetComponent<Animator>();
        currentLivesNum = WPlayer.GetPlayerLives();
        
        SetPopup();
        SetButtons();
    }

    /// <summary>
    /// The last show's listeners are removed, so showing the same instance again runs each handler
    /// once per press.
    /// </summary>
    void SetButtons()
    {
        UnityEngine.Events.UnityAction closeAction = () =>
        {
            ClosePopup();
        };
        closePopupButton.onClick.RemoveAllListeners();
        closePopupButton.onClick.AddListener(closeAction);

        UnityEngine.Events.UnityAction payAction = () =>
        {
            PayForLives();
        };
        payButton.onClick.RemoveAllListeners();
        payButton.onClick.AddListener(payAction);

        UnityEngine.Events.UnityAction watchAdAction = () =>
        {
            ShowAd();
        };
        watchAdButton.onClick.RemoveAllListeners();
        watchAdButton.onClick.AddListener(watchAdAction);

        UnityEngine.Events.UnityAction acceptAction = () =>
        {
            AcceptLives();
        };
        acceptButton.onClick.RemoveAllListeners();
        acceptButton.onClick.AddListener(acceptAction);

        UnityEngine.Events.UnityAction askFriendsAction = () =>
        {
            AskForLives();
        };
        askFriendsButton.onClick.RemoveAllListeners();
        askFriendsButton.onClick.AddListener(askFriendsAction);

        UnityEngine.Events.UnityAction buyGoldAction = () =>
        {
            BuyGold();
        };
        buyGoldButton.onClick.RemoveAllListeners();
        buyGoldButton.onClick.AddListener(buyGoldAction);
    }

    void SetPopup()
    {
        // The shown price matches the gold amount PayForLives checks and removes.
        price.text = 12.ToString();
        // One fifth of the heart per life, so 3 lives fill it to 0.6 and 5 lives fill it
        // completely.
        heartFull.fillAmount = 0.2f * WPlayer.GetPlayerLives();
        // Pending gifts are listed only for a logged-in player. Otherwise the timer starts, the
        // ask-friends row appears when logged in, and at zero lives the ad and purchase row
        // appears too.
        if (WPlayer.listFBLivesFromFriends.Count > 0 && WSingletoneFacebook.Instance.IsFbLoggedIn())
        {
            SetFriends();
           
        }
        else
        {
            SetTimer(true);

            if(WSingletoneFacebook.Instance.IsFbLoggedIn())
            {
                SetAskFriends();
            }

            if (WPlayer.GetPlayerLives() == 0)
            {
                SetAdAndPurchase(true);
            }
        }      
    }

    void SetTimer(bool active)
    {
        // Only a true argument starts the coroutine; false just hides the timer row.
        if (active) timerCoroutine = StartCoroutine(CheckTimeOfLivesCoroutine());
        timerRoot.SetActive(active);
    }

    void SetFriends()
    {
       
        friendsRoot.SetActive(true);
        livesForAccepting = new List<string>();
        acceptButton.interactable = true;
        // i counts up from the current lives, so at most 5 minus current lives gifts are listed.
        // For example, with 3 lives, at most 2 of the pending gifts are shown and accepted.
        for (int i = WPlayer.GetPlayerLives(), j = 0; i < 5 && j < WPlayer.listFBLivesFromFriends.Count; i++, j++)
        {
            livesForAccepting.Add(WPlayer.listFBLivesFromFriends[j]);
            GameObject friend = Instantiate(friendBox);
            // The gift's id is used as a key into the player's friends-using-app collection to get
            // the sender shown in the box.
            friend.transform.GetComponent<WFBFriend>().friend = WPlayer.listFBFriendsUsingApp[WPlayer.listFBLivesFromFriends[j]];
            friend.transform.SetParent(friendBoxRoot.transform);
            // SetParent keeps the world transform by default, so local scale and position are
            // reset to sit the box at the parent's origin at unit size.
            friend.transform.localScale = new Vector3(1, 1, 1);
            friend.transform.localPosition = new Vector3(0, 0, 0);
            // The friend data is assigned before MyStart runs so the box can build its display
            // from it.
            friend.GetComponent<WFBFriend>().MyStart();
            friend.SetActive(true);
        }
    }

    void SetAskFriends()
    {
        noFriendsRoot.SetActive(true);
    }

    void SetAdAndPurchase(bool active)
    {
        adBuyRoot.SetActive(active);
    }

    public override void Hide()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupMoreLives);
        // After closing inside the game scene, a player with no lives is sent back to the map;
        // otherwise the level-play popup for the current level is reopened.
        if (SceneManager.GetActiveScene().name == "SceneGame")
            if (WPlayer.GetPlayerLives() == 0)
            {
                WSceneLoading.LoadScene("SceneMap", null);
            }
            else
            {
                WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelPlay, WMetaData.currentLevel);
            }

    }

    public override void OnEndAnimation()
    {

    }
    #endregion
    
    #region button clicked methods
    public void ClosePopup()
    {
        // Closing only starts the out animation; PayForLives, AfterPurchase and GiveReward all
        // leave the popup this way after adding lives.
        mainAnimator.Play("PopupGetMoreLives_out");
    }

    void PayForLives()
    {
        // The player needs at least 12 gold; with less, the buy-gold popup opens with this popup's
        // name as its parameter.
        if(WPlayer.GetPlayerGold() >= 12)
        {
            WPlayer.RemovePlayerGold(12, "refill", AfterPurchase);
        }
        else
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBuyGold, new object[] { "PopupMoreLives"});
        }

    }

    /// <summary>
    /// Callback from RemovePlayerGold. connect reports whether the server was reached and sync
    /// whether the spend was accepted; lives are added only when both are true.
    /// </summary>
    void AfterPurchase(bool connect, bool sync)
    {
        // The loading popup is hidden first so that every exit below, including both failure
        // returns, clears it.
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);
        if (!connect)
        {
            WDebug.Log("goldsync Db connection failed");
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("failed"), WLocalization.Get("connection_problem"));
            return;
        }
        if (!sync)
        {
            WDebug.Log("goldsync Sync failed (probao da potrosi zlato koje nema)");
           
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBuyGold, new object[] { "PopupMoreLives" });


            return;
        }
        
        WAnalyticsController.Instance.EvRefill("gold");                                                                                                                    
        // A gold refill adds five lives in one step without the per-heart animation.
        WPlayer.AddPlayerLives(5, "moreLives");
        ClosePopup();
    }

    /// <summary>
    /// Only the gifts listed in SetFriends are accepted, once; any beyond the cap stay pending in
    /// WPlayer.
    /// </summary>
    void AcceptLives()
    {
        // The button is disabled first so a second press cannot credit the same gifts again.
        acceptButton.interactable = false;
        WPlayer.AddPlayerLives(livesForAccepting.Count, "fbFriend");
        WPlayer.FBLivesFromFriendsRemove(livesForAccepting);

        // The animation runs in parallel with the Facebook call below.
        StartCoroutine(FriendsLivesAnimation());

        WSingletoneFacebook.Instance.SendLifeToFriends(livesForAccepting.ToArray(), false);
    }


    IEnumerator FriendsLivesAnimation()
    {
        // Children are copied into a list before the loop yields, so the loop works on a fixed set
        // of boxes.
        List<Transform> friendBoxes = new List<Transform>();
        foreach (Transform t in friendBoxRoot.transform)
        {
            friendBoxes.Add(t);
        }
        // Each box takes 0.4 s: its destroy animation starts, a heart spawns at its position 0.25
        // s later, then the next box follows after 0.15 s. Two boxes therefore finish in 0.8 s.
        for (int i = 0; i < friendBoxes.Count; i++)
        {
            Vector3 fbPos = friendBoxes[i].position;
            Animator _anim = friendBoxes[i].gameObject.GetComponent<Animator>();
            _anim.Play("FriendBox_destroy");
            yield return new WaitForSeconds(0.25f);
            GameObject heart = Instantiate(floatingHeart, backgroundRoot.transform);
            StartCoroutine(HeartFloat(heart, fbPos));
            yield return new WaitForSeconds(0.15f);

        }

        // With a full 5 lives the popup closes after 1.2 s. Otherwise the gift view is replaced by
        // the timer and the ask-friends row.
        if (WPlayer.GetPlayerLives() == 5)
        {
            Invoke("ClosePopup", 1.2f);
        }
        else
        {
            friendsRoot.SetActive(false);
            SetTimer(true);
            SetAskFriends();
        }
    }

    /// <summary>
    /// Moves and shrinks the heart toward the full heart over a nominal 0.5 s. The loop breaks at
    /// 80% of that time, about 0.4 s, so the heart disappears roughly four fifths of the way there
    /// at about a fifth of its size, and then the fill animation starts.
    /// </summary>
    public IEnumerator HeartFloat(GameObject heart, Vector3 startPosition)
    {
        float _time = 0.5f;
        float _elapsedTime = 0.0f;
        while (_elapsedTime < _time)
        {
            heart.transform.position = Vector3.Lerp(startPosition, heartFull.transform.position, (_elapsedTime / _time));
            heart.transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), new Vector3(0f, 0f, 0f), (_elapsedTime / _time));
            _elapsedTime += Time.deltaTime;
            if (_elapsedTime >= (_time * 0.8f))
            {
                break;
            }
            yield return null;
        }
        Destroy(heart);
        StartCoroutine(ScaleFullHeart());
    }


    /// <summary>
    /// Plays the jump on animator layer 1 and the particles, then tweens the fill from
    /// currentLivesNum fifths up one fifth over 0.2 s, for example 0.6 to 0.8 at 3 lives. The count
    /// is incremented only afterwards, so the next call starts from the new level.
    /// </summary>
    public IEnumerator ScaleFullHeart()
    {
        mainAnimator.Play("FullHeartJump", 1);
        hParticles.Play();

        float _time = 0.2f;
        float _elapsedTime = 0.0f;
        while (_elapsedTime < _time)
        {
            heartFull.fillAmount = Mathf.Lerp(currentLivesNum * 0.2f, (currentLivesNum * 0.2f) + 0.2f, (_elapsedTime / _time));
            _elapsedTime += Time.deltaTime;

            yield return null;
        }

        currentLivesNum++;
    }

    void AskForLives()
    {
        WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupSendLives, WPopupSendLives.SendLivesState.AskForLives);
    }

    void BuyGold()
    {
        WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBuyGold, new object[] { "PopupMoreLives" });
    }

    public void ShowAd()
    {
        // The loading popup stays up until GiveReward hides it.
        WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLoading, null);

        WAdController.Instance.PlayAd(GiveReward);
    }

    /// <summary>
    /// Callback from PlayAd. It records the refill ad time through the ad controller and grants one
    /// life before closing.
    /// </summary>
    void GiveReward()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);

        WAnalyticsController.Instance.EvAdWatched("refill", 0);

        WAnalyticsController.Instance.EvRefill("ad");

        WAdController.Instance.SetRefillAdTime();

        WPlayer.AddPlayerLives(1, "adWatch");
        ClosePopup();
    }
    #endregion
    #region helpers
    /// <summary>
    /// Joins ids with commas, so ["a","b"] becomes "a,b".
    /// </summary>
    string GetListInString(List<string> ids)
    {
        return string.Join(",", ids.ToArray());
    }
    #endregion
}
