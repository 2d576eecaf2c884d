/*
 * Runs the level-complete popup. OnShow pauses the game, wires the OK and retry buttons, and
 * records the result through SaveScore. It then starts an ending chosen by level type; each ending
 * clears the remaining balls and then spawns ground-ball explosions at every path hole, and the
 * first explosion's length delays the popup's intro animation. The score count-up, star animations
 * and friends board start from public methods that this class never calls itself. Each frame,
 * Update re-applies the portrait or landscape layout when the orientation changes and fades friend
 * entries by their distance from the scroll view. SetFriends builds a leaderboard of about ten
 * entries, and ScrollToMyPosition animates the player's entry from its old place to its new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using System.Linq;

public class WPopupLevelComplete : WPopup
{
    public Button okPopupButton;
	public Button retryPopupButton;
	public Text levelName;
	public Text scoreComplete;
	/// <summary>
	/// Final score that ScoreCompleteAnimation counts up to; OnShow copies it from the level's
	/// score after SaveScore has run.
	/// </summary>
	public int tempScore;
	public GameObject highScore;

	/// <summary>
	/// Starts as LANDSCAPE. OnShow applies it once, and Update compares it with the controller's
	/// state so the layout is rebuilt only when the orientation actually changes.
	/// </summary>
	private WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.LANDSCAPE;
	private WSceneController.ScreenOrientationState newState;
    /// <summary>
    /// Number of star thresholds this run met, from 0 to 3. SaveScore sets it, and the star checks
    /// and QuestsStarCounter compare against it.
    /// </summary>
    public int starsCollected;
    Animator _animator;

    public GameObject friendsRoot;
    public GameObject scrollViewRoot;
	public GameObject mainRoot;
	public GameObject friendPrefab;
	public GameObject mePrefab;
	public RectTransform buttonsRoot;

	public ParticleSystem[] confetti;
	public GameObject groundBalls;

	/// <summary>
	/// OnChangeState switches the portrait and landscape objects in pairs that share the same
	/// index.
	/// </summary>
	public GameObject[] portraitArray;
	public GameObject[] landscapeArray;

	public bool gamepaused;

	void Update()
	{
		newState = WSceneController.Instance.GetState ();
		if (currState != newState) {
			currState = newState;
			OnChangeState (currState);
		}
		// Mirrors the global pause flag every frame so it can be seen on this component.
		gamepaused = WMain.isGamePaused;
		FadeEndFriends ();
	}

	/// <summary>
	/// Sets each friend entry's CanvasGroup alpha from its horizontal distance to the scroll view
	/// centre. Entries within half the view width get 1, entries beyond the full width get 0, and
	/// entries in between fade linearly. For example, with a half width of 200 and a distance of
	/// 300, (300 − 400) / 200 × −1 gives 0.5. Every child of friendsRoot must carry a CanvasGroup.
	/// </summary>
	void FadeEndFriends(){
		float scrollViewHalfWidth = scrollViewRoot.GetComponent<RectTransform> ().rect.width / 2;
		for (int i = 0; i < friendsRoot.transform.childCount; i++) {
			
			float scrollCenterX =  scrollViewRoot.transform.localPosition.x;
			float curentFriendX = scrollViewRoot.transform.InverseTransformPoint(friendsRoot.transform.GetChild (i).transform.position).x;
			float distance = Math.Abs (scrollCenterX - curentFriendX);

			float alpha = 0;
			if (distance - scrollViewHalfWidth < 0) {
				alpha = 1;
			} else if (distance - scrollViewHalfWidth * 2 > 0) {
				alpha = 0;
			} else {
				alpha = (distance - scrollViewHalfWidth * 2)/scrollViewHalfWidth * -1;
			}
			friendsRoot.transform.GetChild (i).GetComponent<CanvasGroup> ().alpha = alpha;

		}

	}



	/// <summary>
	/// Portrait mode enlarges the main root 1.2x with its pivot raised to 0.77, scales the scroll
	/// view 1.5x and moves it down, and pushes the buttons lower and larger. Landscape mode
	/// restores unit scale, a centred pivot and the higher positions. Any other state changes
	/// nothing.
	/// </summary>
	public void OnChangeState(WSceneController.ScreenOrientationState state)
	{
		if (state == WSceneController.ScreenOrientationState.PORTRAIT)
		{
			mainRoot.transform.localScale = new Vector3 (1.2f, 1.2f, 1f);
			mainRoot.GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 0.77f);

			scrollViewRoot.transform.localScale = new Vector3 (1.5f, 1.5f, 1f);
			scrollViewRoot.transform.localPosition = new Vector2 (0, -343.96f);

			buttonsRoot.anchoredPosition = new Vector3 (0, -1177, 0);
			buttonsRoot.localScale = new Vector3 (1.458219f, 1.458219f, 1.458219f);


			// The loop runs over portraitArray's length but also indexes landscapeArray, so
			// landscapeArray must be at least as long.
			for (int i = 0; i < portraitArray.Length; i++) {
				landscapeArray [i].SetActive (false);
				portraitArray [i].SetActive (true);
			}
		}
		else
		if (state == WSceneController.ScreenOrientationState.LANDSCAPE)
		{
			mainRoot.transform.localScale = new Vector3 (1f, 1f, 1f);
			mainRoot.GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 0.5f);

			scrollViewRoot.transform.localScale = new Vector3 (1f, 1f, 1f);
			scrollViewRoot.transform.localPosition = new Vector2 (0f, 18.41f);

			buttonsRoot.anchoredPosition = new Vector3 (0, -642.8f, 0);
			buttonsRoot.localScale = new Vector3 (1.244142f, 1.244142f, 1.244142f);

			// The loop runs over landscapeArray's length but also indexes portraitArray, so
			// portraitArray must be at least as long; together with the portrait branch, both
			// arrays must be the same length.
			for (int i = 0; i < landscapeArray.Length; i++) {
				landscapeArray [i].SetActive (true);
				portraitArray [i].SetActive (false);
			}
		}
	}

    /// <summary>
    /// Empty override, so the Hide callbacks that RetryLevel passes to the scene loader do nothing
    /// in this class.
    /// </summary>
    public override void Hide()
    {
        
    }

    public override void OnEndAnimation()
    {

    }

    /// <summary>
    /// Clears the global pause before asking the popup controller to hide this popup type.
    /// </summary>
    private void ClosePopup()
    {
        WMain.isGamePaused = false;

        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLevelComplete);
    }

    /// <summary>
    /// The order matters. _animator must be fetched before any ending reaches PlayMainAnimation.
    /// The layout is applied at once because Update only reacts to changes. SaveScore must run
    /// before tempScore is read and before the ending starts, because it sets starsCollected and
    /// previousScore.
    /// </summary>
    public override void OnShow(object[] param)
    {
        WAnalyticsController.Instance.EvLevelPlayed(WMetaData.currentLevel, true);
        WMain.isGamePaused = true;

        _animator = gameObject.GetComponent<Animator>();

        OnChangeState (currState);
		// currentLevel comes from the loaded level's levelIndex. SaveScore and the star thresholds
		// use WMetaData.currentLevel instead.
		currentLevel = WMain.Instance.currentLevel.levelIndex;
		levelName.text = WLocalization.Get("pop_level_play_level") + " " + currentLevel;
        WDebug.Log(WLocalization.Get("pop_level_play_level") + " " + currentLevel);


        UnityEngine.Events.UnityAction goToMapAction = delegate
        {
            WSceneLoading.LoadScene("SceneMap", null);
        };
        okPopupButton.onClick.AddListener(goToMapAction);

        UnityEngine.Events.UnityAction retryAction = delegate
        {
            RetryLevel();
        };
        retryPopupButton.onClick.AddListener(retryAction);

        WDebug.Log("OnSHow PopupLevelComplete");

        //Check for Quests that should be rewarded
        WQuests.Instance.CheckIfCompletedQuests(WMain.Instance.stats, true);

        SaveScore();

        // Resets the shown score so the later count-up starts from zero.
        scoreComplete.text = "0";
		tempScore = WMain.Instance.scoreInCurrentLevel;

        // Picks the ending by level type. All four endings finish in PopGroundBalls, which starts
        // the intro animation. Any other level type starts none of them.
        if (WMetaData.GetCurrentLevelType() == LevelType.DESTROY_ALL)
        {
            DoDestroyAllEnding();
        }
        else
        if (WMetaData.GetCurrentLevelType() == LevelType.DRAGONFLY)
        {
            DoDragonFlyEnding();
        }
        else
        if (WMetaData.GetCurrentLevelType() == LevelType.TIMED)
        {
            DoTimeLevelEnding();
        }
        else
        if (WMetaData.GetCurrentLevelType() == LevelType.DESMOND)
        {
            DoDesmondEnding();
        }
    }

    /// <summary>
    /// Returns how many stars this run added over the previous best. It counts the stars
    /// previousScore earned and subtracts that from starsCollected, and returns 0 when the previous
    /// best is higher. Example: thresholds 100/200/300, previous 150 gives 1 old star; current 320
    /// gives 3; the result is 2. SaveScore must have run first.
    /// </summary>
    private int QuestsStarCounter()
    {
        int currentScore = WMain.Instance.scoreInCurrentLevel;
        
        if (previousScore > currentScore)
        {
            return 0;
        }

        Dictionary<int, LevelData> localLevelData = WMetaData.GetAllLevelsData();
        int currentLevelIndex = WMetaData.currentLevel;

        int oldStarCounter = 0;
        // Counts thresholds in order from the lowest and stops at the first one missed, just as
        // SaveScore does.
        for (int i = 0; i < 3; i++)
        {
            if (previousScore >= localLevelData[currentLevelIndex].scoreStars[i])
            {
                oldStarCounter++;
            }
            else
            {
                break;
            }
        }

        return (starsCollected - oldStarCounter);
    }

    /// <summary>
    /// Builds the board when currentLevel is 11 or higher, or when the player is logged in to
    /// Facebook. It depends on currentLevel having been set by OnShow.
    /// </summary>
    public void ShowFriendsScore()
	{
        if (currentLevel >= 11 || WSingletoneFacebook.Instance.IsFbLoggedIn())
        {
            SetFriends();
        }
    }

    public void StartScoreAnimation()
    {
        StartCoroutine(ScoreCompleteAnimation());
    }

    void DoTimeLevelEnding()
    {
        WDebug.Log("TIME LEVEL ending.");
        StartCoroutine(PopAllBallsInOrder());
    }

    void DoDestroyAllEnding()
    {
        WDebug.Log("DESTROY ALL LEVEL ending.");
        PopGroundBalls();
    }

    void DoDragonFlyEnding()
    {
        WDebug.Log("DRAGONFLY LEVEL ending.");
        StartCoroutine(DragAllBallsToTheHole());
    }

    void DoDesmondEnding()
    {
        WDebug.Log("DESMOND LEVEL ending");
        StartCoroutine(PopAllBallsOnScreen());
    }

    /// <summary>
    /// Explodes each ball in list order, one every 0.05 s (20 balls take about 1 s), then spawns
    /// the ground explosions.
    /// </summary>
    public IEnumerator PopAllBallsInOrder()
    {
        List<WBall> ballsOnScreen = WMain.Instance.GetAllBallsOnScreen();

        for (int i = 0; i < ballsOnScreen.Count; i++)
        {
            yield return new WaitForSeconds(0.05f);
            WTextureResources.instance.InstantiateExplosion(ballsOnScreen[i].gameObject.transform.position, ballsOnScreen[i].Type);
            Destroy(ballsOnScreen[i].gameObject);
        }

        PopGroundBalls();
    }

	/// <summary>
	/// Pulls all balls into the first path's hole over 0.8 s, each with its own random speed factor
	/// between 1.2 and 4, then destroys them and spawns the ground explosions.
	/// </summary>
	public IEnumerator DragAllBallsToTheHole(){
		yield return new WaitForEndOfFrame ();

        float _time = 0.8f;

        List<WBall> ballsOnScreen = WMain.Instance.GetAllBallsOnScreen();
        // Holds Transform references, not copied positions, so each step lerps from the ball's
        // current position and the motion eases toward the hole.
        List<Transform> ballsPositions = new List<Transform>();
        List<float> speedFactors = new List<float>();

        for (int i = 0; i < ballsOnScreen.Count; i++)
        {
            // Detaching the ball means the world positions written below are not affected by any
            // parent's movement.
            ballsOnScreen[i].gameObject.transform.parent = null;
            ballsPositions.Add(ballsOnScreen[i].gameObject.transform);
            speedFactors.Add(UnityEngine.Random.Range(1.2f, 4f));
        }

		float elapsedTime = 0;
		
		while (elapsedTime <= _time)
		{
			for (int i = 0; i < ballsPositions.Count; i++)
            {
                // The speed factor scales the lerp parameter. At factor 2 and elapsed 0.2 s, t =
                // 0.25 × 2 = 0.5. Lerp clamps t at 1, so a ball with factor 4 lands in the hole
                // from 0.2 s on.
                ballsOnScreen[i].gameObject.transform.position = Vector3.Lerp(ballsPositions[i].position, WMain.Instance.levelPaths[0].pathHole.gameObject.transform.position, ((elapsedTime / _time)) * speedFactors[i]);
            }
			elapsedTime += Time.deltaTime;
			yield return new WaitForFixedUpdate ();
		}
        WMain.Instance.DestroyAllBalls();
        foreach (WBall item in ballsOnScreen)
        {
            Destroy(item.gameObject);
        }
        PopGroundBalls();
    }

    /// <summary>
    /// Explodes the balls in random order, one every 0.03 s. Each chosen ball is removed from the
    /// list so it is never picked twice.
    /// </summary>
    public IEnumerator PopAllBallsOnScreen()
    {
        List<WBall> ballsOnScreen = WMain.Instance.GetAllBallsOnScreen();

        System.Random rand = new System.Random();

        while(ballsOnScreen.Count > 0)
        {
            yield return new WaitForSeconds(0.03f);

            int ballToRemove = (int)rand.GetRandomNumber(0f, ballsOnScreen.Count);
            // If the random value equals the count, it is pulled down to the last index so the
            // list access stays in range.
            if(ballToRemove == ballsOnScreen.Count)
            {
                ballToRemove--;
            }

            WTextureResources.instance.InstantiateExplosion(ballsOnScreen[ballToRemove].gameObject.transform.position, ballsOnScreen[ballToRemove].Type);
            Destroy(ballsOnScreen[ballToRemove].gameObject);
            ballsOnScreen.RemoveAt(ballToRemove);
        }

        PopGroundBalls();
    }

    public void BlowConfetti()
    {
        for (int i = 0; i < confetti.Length; i++)
        {
            confetti[i].Play();
        }
    }

    /// <summary>
    /// Spawns one ground-ball group per level path. Each group is parented under this popup's first
    /// child and placed at the hole's x and y with z −6.01. Only the first path's clip length is
    /// used, so the main animation starts once.
    /// </summary>
    public void PopGroundBalls()
    {
        for (int i = 0; i < WMain.Instance.levelPaths.Length; i++)
        {
            GameObject groundBallGroup = Instantiate(groundBalls, gameObject.transform.GetChild(0).gameObject.transform);

            Vector3 ballPos = WMain.Instance.levelPaths[i].pathHole.gameObject.transform.position;
            groundBallGroup.transform.position = new Vector3(ballPos.x, ballPos.y, -6.01f);

            if (i == 0)
            {
                float explosionLength = WTextureResources.AnimationClipLength(groundBallGroup.GetComponent<Animator>(), "GroundBallsExplode");
                StartCoroutine(PlayMainAnimation(explosionLength));
            }
        }
    }

    /// <summary>
    /// Plays the win sound and waits for the explosion clip. It then starts the intro on layer 0
    /// and the background idle on layer 4, and after the intro's length starts the cloud loop on
    /// layer 5.
    /// </summary>
    IEnumerator PlayMainAnimation(float animTime)
    {
        WSingletoneAudioController.Instance.PlaySound("winPopup");

        yield return new WaitForSeconds(animTime);
        float introLength = 0f;
        _animator.Play("PopupLevelComplete_in", 0);
        _animator.Play("MainBGIdleAnim", 4);
        introLength = WTextureResources.AnimationClipLength(_animator, "PopupLevelComplete_in");
        
        yield return new WaitForSeconds(introLength);
        _animator.Play("CloudsLoop", 5);
    }

    /// <summary>
    /// Raises a fraction by 0.05 every 0.05 s and shows the score scaled by that fraction, rounded.
    /// For tempScore 1000 it shows 50, 100, and so on, for about 1 s. Once the fraction reaches 1,
    /// the exact score is written so rounding never leaves the text off.
    /// </summary>
    public IEnumerator ScoreCompleteAnimation()
    {
        float tempTimeCounterForIncreasingScore = 0;

        while (true)
        {
            if (tempTimeCounterForIncreasingScore < 1)
            {
                tempTimeCounterForIncreasingScore = tempTimeCounterForIncreasingScore + 0.05f;

                int tempScoreInLevel = (int)Mathf.Round(tempScore * tempTimeCounterForIncreasingScore / 1);

                scoreComplete.text = tempScoreInLevel.ToString();
                yield return new WaitForSeconds(0.05f);
            }
            else
            {
                scoreComplete.text = tempScore.ToString();
                break;
            }
        }
    }


    /// <summary>
    /// The argument is the star number, from 1 to 3. Each star animates only if starsCollected
    /// reaches it; the three checks use animator layers 1, 2 and 3, and only the first plays a
    /// sound.
    /// </summary>
    public void CheckForFirstStarAnimation(int starScored)
    {
        if (starScored <= starsCollected)
        {
            WSingletoneAudioController.Instance.PlaySound("popupStar");
            _animator.Play("GotFirstStar", 1);
        }
    }

    public void CheckForSecondStarAnimation(int starScored)
    {
        if (starScored <= starsCollected)
        {
            _animator.Play("GotSecondStar", 2);
        }

    }

    public void CheckForThirdStarAnimation(int starScored)
    {
        if (starScored <= starsCollected)
        {
            _animator.Play("GotThirdStar", 3);
        }

    }

    public GameObject medals;
    /// <summary>
    /// The three full-star objects. SaveScore hides the ones not earned, starting from the top.
    /// </summary>
    public GameObject[] fullLevelStars;

    private int currentLevel;
    /// <summary>
    /// Best saved score before this run, or 0 on a first completion. SetFriends and
    /// QuestsStarCounter use it.
    /// </summary>
    private int previousScore;

    /// <summary>
    /// Computes the stars, hides the star graphics not earned, then either updates the level's
    /// stored stats (replay) or creates them (first completion). It always writes the scores back
    /// and saves.
    /// </summary>
    private void SaveScore()
    {
        previousScore = 0;

        Dictionary<int, LevelStats> localLevelScores = WPlayer.GetLevelScores();
        Dictionary<int, LevelData> localLevelData = WMetaData.GetAllLevelsData();

        int currentScore = WMain.Instance.scoreInCurrentLevel;
        int currentLevelIndex = WMetaData.currentLevel;

        starsCollected = 0;
        // Example: thresholds 100/200/300 with a score of 250 meet the first two, and the third
        // stops the loop, so starsCollected is 2.
        for (int i = 0; i < 3; i++)
        {
            if (currentScore >= localLevelData[currentLevelIndex].scoreStars[i])
            {
                starsCollected++;
            }
            else
            {
                break;
            }
        }

        // Hides stars from index 2 downward until it reaches an earned one. With 2 stars only
        // index 2 is hidden; with 0 stars all three are.
        for (int i = 2; i >= 0; i--)
        {
            if(i < starsCollected)
            {
                break;
            }
            fullLevelStars[i].SetActive(false);
        }
        
        // Replay branch. Retry appears when fewer than 3 stars were earned. Stats change only when
        // the score beats the old best, and only the increase in stars is credited.
        if (localLevelScores.ContainsKey(currentLevelIndex))
        {
            if (starsCollected < 3)
            {
                retryPopupButton.gameObject.SetActive(true);
            }

            previousScore = localLevelScores[currentLevelIndex].pointsCollected;
            if (currentScore > previousScore)
            {
                highScore.SetActive(true);
                // The changed stats are stored back under the same key once the score and stars
                // are updated.
                LevelStats levelStats = localLevelScores[currentLevelIndex];
                levelStats.pointsCollected = currentScore;

                int startsAddToPlayer = 0;

                if (starsCollected > levelStats.starsCollected)
                {
                    startsAddToPlayer = starsCollected - levelStats.starsCollected;

                    // On replays, stars count toward the player total only above level 12;
                    // AddStarsCollected repeats that check.
                    if (WMetaData.currentLevel > 12)
                        AddStarsCollected(startsAddToPlayer);

                    levelStats.starsCollected = starsCollected;
                    WPlayer.SetChapters(currentLevelIndex, 0, startsAddToPlayer);
                }
                localLevelScores[currentLevelIndex] = levelStats;
            }
            else
            {
                highScore.SetActive(false);
            }

            // Replaying level 37, 19 or 28 takes one booster from index 0, 1 or 2 respectively. A
            // first completion does the same in SetFlagsAfterCompletingLevelForFirstTime.
            if (WMetaData.currentLevel == 37)
            {
                WPlayer.boosters[0]--;
            }
            if (WMetaData.currentLevel == 19)
            {
                WPlayer.boosters[1]--;
            }
            if (WMetaData.currentLevel == 28)
            {
                WPlayer.boosters[2]--;
            }

        }
        else
        {
            // First completion. The result always counts as a high score, new stats are added, and
            // the chapter entry is passed 1 instead of 0. The map is flagged to animate the
            // player, and when the level is not the last one, a chapter end can increment the
            // new-chapter count.
            highScore.SetActive(true);
            LevelStats levelStats = new LevelStats(currentScore, starsCollected);
            localLevelScores.Add(currentLevelIndex, levelStats);

            if (WMetaData.currentLevel > 12)
                AddStarsCollected(starsCollected);

            WPlayer.SetChapters(currentLevelIndex, 1, starsCollected);
            WFlags.playMovingPlayerAnimation = true;

            if(WMetaData.GetNumberOfAllLevels() > currentLevelIndex)
                if(WPlayer.IsLeveleEndOFChapter(currentLevelIndex))
                    WSceneMap.IncrementShowNewChapters();
      
            SetFlagsAfterCompletingLevelForFirstTime();
        }

        // Runs for every outcome, including a replay that did not improve the score.
        WPlayer.SetLevelScores(localLevelScores, currentLevelIndex, 0, 0);
        WSaveLoad.Instance.SaveDataAfterLevel("LevelCompleted", false);
    }

    /// <summary>
    /// Sets one-time map and HUD flags after a first completion. Specific level numbers trigger
    /// their effects, most of them along with skipOpenPopup. Every 30th level asks for a rating if
    /// the game is not yet rated; the last level of a map part (except the final level) flags the
    /// start dialogue; the final level flags the last popup.
    /// </summary>
    void SetFlagsAfterCompletingLevelForFirstTime()
    {
        if (WMetaData.currentLevel == 12)
        {
            WPlayerAvatar.skipOpenPopup = true;
            WSceneMap.playGardenAvailableAnimation = true;
        }
        if (WMetaData.currentLevel == 20)
        {
            WPlayerAvatar.skipOpenPopup = true;
            WSceneMap.playQuestsAvailableAnimation = true;
        }
        if (WMetaData.currentLevel == 19)
        {
            WPlayer.boosters[1]--;
            WPlayerAvatar.skipOpenPopup = true;
            WSceneMap.rewardToClaim = "booster2";
            WSceneMap.rewardAmount = 3;

        }
        if (WMetaData.currentLevel == 28)
        {
            WPlayer.boosters[2]--;
            WPlayerAvatar.skipOpenPopup = true;
            WSceneMap.rewardToClaim = "booster3";
            WSceneMap.rewardAmount = 3;
        }
        if (WMetaData.currentLevel == 37)
        {
            WPlayer.boosters[0]--;
            WPlayerAvatar.skipOpenPopup = true;
            WSceneMap.rewardToClaim = "booster1";
            WSceneMap.rewardAmount = 3;
        }
        if (WMetaData.currentLevel == 18)
        {
            WHUD.showBoostersRoot = true;
            WHUD.showBooster2 = true;
            WHUD.booster2FirstUse = true;
        }

        if (WMetaData.currentLevel % 30 == 0 && !WPlayer.isGameRated)
        {
            WPlayerAvatar.skipOpenPopup = true;
            WSceneMap.showRatePopup = true;
        }
        if (WMetaData.isLastLevelInMapPart() && WMetaData.currentLevel != WMetaData.GetNumberOfAllLevels())
        {
            WPlayer.showDialogueStart = true;
        }
        if (WMetaData.currentLevel == 10)
        {
            WSceneMap.translateButtons = 75;
        }

        if(WMetaData.currentLevel == WMetaData.GetNumberOfAllLevels())
        {
            WPlayerAvatar.skipOpenPopup = true;
            WSceneMap.showViolaMasterPopup = true;
        }
    }

    /// <summary>
    /// Above level 12, stars are added one at a time so that every multiple of 15 crossed sets the
    /// potion flag. For example, a total of 13 plus 3 passes 14, 15 and 16, and triggers at 15.
    /// Otherwise stars are added in one step.
    /// </summary>
    private void AddStarsCollected(int stars)
    {
        if (WMetaData.currentLevel > 12)
        {
            for (int i = 0; i < stars; i++)
            {
                WPlayer.starsCollected++;
                if (WPlayer.starsCollected % 15 == 0)
                {
                    WPlayerAvatar.skipOpenPopup = true;
                    WSceneMap.givePotion = true;
                }
            }
        }
        else
        {
            WPlayer.starsCollected += stars;
        }
    }

    /// <summary>
    /// When the star total is a non-zero multiple of 15, this grants potions and flags the map to
    /// show them.
    /// </summary>
    private void CheckRewardForStars()
    {
        if (WPlayer.starsCollected != 0 && WPlayer.starsCollected % 15 == 0)
        {
            WPlayerAvatar.skipOpenPopup = true;
            WPlayer.AddPlayerPotions();
            WSceneMap.givePotion = true;
        }     
    }

    /// <summary>
    /// With zero lives the map loads instead of the game scene.
    /// </summary>
    public void RetryLevel()
    {
        if (WPlayer.GetPlayerLives() == 0)
        {
            WSceneLoading.LoadScene("SceneMap", () => { Hide(); });
        }
        else
        {
            WSceneLoading.LoadScene("SceneGame", () => { Hide(); });
        }
    }

    public void SetFriends()
    {
        List<WFBUser> results = new List<WFBUser>();

        //Dodaje pomocu parova u listu friends samo one FB prijatelje koji imaju upisan score u Dictionaryju levelScores za trenutni level.
        foreach (KeyValuePair<string, WFBUser> pair in WPlayer.listFBFriendsUsingApp)
        {
            int score = 0;
            if (pair.Value.levelsScores.TryGetValue(currentLevel, out score))
            {
                results.Add(pair.Value);
            }
        }


        // The player's board score is the higher of the previous best and this run. It replaces
        // myFBUser's scores with a one-entry dictionary.
        Dictionary<int, int> tempLevelScore = new Dictionary<int, int>();
        int boardScore = previousScore;
        if (previousScore < WMain.Instance.scoreInCurrentLevel)
            boardScore = WMain.Instance.scoreInCurrentLevel;
        tempLevelScore.Add(currentLevel, boardScore);

        WPlayer.myFBUser.levelsScores = tempLevelScore;

        results.Add(WPlayer.myFBUser);

        int numOfFriendsOnTheList = results.Count;

        Dictionary<int, LevelData> levelDatas = WMetaData.GetAllLevelsData();

        
        // Filler scores are drawn between the first star threshold and the highest score among the
        // player and the friends.
        int minPoints = levelDatas[WMetaData.currentLevel].scoreStars[0];
        int maxPoints = boardScore;

        foreach (KeyValuePair<string, WFBUser> pair in WPlayer.listFBFriendsUsingApp)
        {
            int score = 0;
            if (pair.Value.levelsScores.TryGetValue(currentLevel, out score))
            {
                if(maxPoints < score)
                    maxPoints = score;

            }
        }

        int numOfPlayersNeeded = 10;

        System.Random rand = new System.Random();

        // Fills the list up to 10 entries with fakeFriends entries, so fakeFriends needs at least
        // 10 minus the current count. Their scores are randomised only on a first run of level 11.
        // Otherwise they must already hold a score for this level, because the sort below indexes
        // it.
        for (int i = 0; i < numOfPlayersNeeded - numOfFriendsOnTheList; i++)
        {
            if(currentLevel == 11 && previousScore == 0)
                WPlayer.fakeFriends[i].levelsScores[currentLevel] = (int)rand.GetRandomNumber(minPoints, maxPoints);
            
            results.Add(WPlayer.fakeFriends[i]);
            WDebug.Log("fake friend added = " + i);
        }

        WDebug.Log("fakeFriends.Count = " + WPlayer.fakeFriends.Count);

        WDebug.Log("friends.Count = " + results.Count);

        // Sorts by score for currentLevel, highest first. Every entry needs that key, or the
        // indexer throws.
        List<WFBUser> sortedList = results.OrderByDescending(user => user.levelsScores[currentLevel]).ToList();

        WDebug.Log("sortedList.Count = " + sortedList.Count);

        // Scans from the bottom and stops at the lowest-ranked entry whose score beats
        // previousScore, or 0 if none does. Example: scores 500/400/300/200 with previous 350 give
        // index 1.
        int rankBeforeRemoving = sortedList.Count - 1;
        for (int i = (sortedList.Count - 1); i >= 0; i--)
        {
            rankBeforeRemoving = i;
            if(previousScore < sortedList[i].levelsScores[currentLevel])
            {
                break;
            }
        }

        int meIndex = sortedList.IndexOf(WPlayer.myFBUser);

        // If the player is at index 9, three entries are removed. Nothing is removed when the
        // player is already in the first seven places or the list has exactly 10 entries.
        int numOfPlayersRemoved = meIndex - 6;
        if (numOfPlayersRemoved < 0 || sortedList.Count == 10)
            numOfPlayersRemoved = 0;

        // Removes entries starting at index 3, which keeps the top three and brings the player to
        // index 6, then cuts the list to 10. For example, 15 entries with the player at 9 drop
        // indices 3–5 and leave 12, which are then trimmed to 10.
        if (sortedList.Count > 10)
        {
            sortedList.RemoveRange(3, numOfPlayersRemoved);

            if (sortedList.Count > 10)
            {
                sortedList.RemoveRange(10, sortedList.Count - 10);
            }
        }

        // The same scan as rankBeforeRemoving, repeated on the trimmed list.
        int rankStart = sortedList.Count - 1;
        for (int i = (sortedList.Count - 1); i >= 0; i--)
        {
            rankStart = i;
            if (previousScore < sortedList[i].levelsScores[currentLevel])
            {
                break;
            }
        }

        int friendIndex = 0;
        // The horizontal step between two entries: grid cell width plus spacing.
        float avatarSizeWithOffset = friendsRoot.GetComponent<GridLayoutGroup>().cellSize.x + friendsRoot.GetComponent<GridLayoutGroup>().spacing.x;

        for (int i = 0; i < sortedList.Count; i++)
        {
            GameObject item;

            // The player's entry uses mePrefab, and its index is kept in friendIndex for the
            // scroll animation.
            if (sortedList[i].Equals(WPlayer.myFBUser))
            {
                item = Instantiate(mePrefab);
                WDebug.Log("me = " + (i + 1));
                friendIndex = i;
            }

            else
            {
                item = Instantiate(friendPrefab);
            }

            Sprite avatarSprite = new Sprite();

            item.name = sortedList[i].fbName;
            item.transform.SetParent(friendsRoot.transform);
            item.transform.localScale = new Vector3(1, 1, 1);
            item.transform.localPosition = new Vector3(1, 1, 1);
            item.transform.localRotation = Quaternion.identity;

            if (sortedList[i].profilePictureSprite != null)
            {
                avatarSprite = sortedList[i].profilePictureSprite;
            }
            else
            {
                avatarSprite = WAFacebook.GetRandomAvatarImage();
            }

            var friendHighScore = item.GetComponent<WFriendHighScore>();

            friendHighScore.avatarImage.sprite = avatarSprite;
            friendHighScore.name = sortedList[i].fbName;
            friendHighScore.playerName.text = sortedList[i].fbName;
            friendHighScore.score.text = sortedList[i].levelsScores[currentLevel].ToString();

            // From index 3 on, ranks are shifted by the removed count so the numbers continue from
            // the entries' real places. With 3 removed, index 6 shows 10; the top three keep 1–3.
            if (i >= 3)
            {
                friendHighScore.redniBroj.GetComponent<Text>().text = (i + 1 + numOfPlayersRemoved).ToString();
            }
            else
            {
                friendHighScore.redniBroj.GetComponent<Text>().text = (i + 1).ToString();
            }

            friendHighScore.index = i;
            friendHighScore.SetRank();

        }

        scrollViewRoot.GetComponent<ScrollRect>().elasticity = 100f;
        // Shifts the content left by rankStart − 1 steps. With a step of 120 and rankStart 4, it
        // moves 360.
        friendsRoot.transform.localPosition -= Vector3.right * (avatarSizeWithOffset * (rankStart - 1));
        scrollViewRoot.GetComponent<ScrollRect>().elasticity = 0.1f;

        // When the player's entry comes before rankStart, the graphics of the entries after it, up
        // to rankStart, shift left one step. This makes them sit in their pre-move slots until
        // ScrollToMyPosition slides them back.
        if (friendIndex < rankStart)
        {
            for (int i = friendIndex + 1; i <= rankStart; i++)
            {
                friendsRoot.transform.GetChild(i).GetChild(0).transform.localPosition -= new Vector3(avatarSizeWithOffset, 0, 0);
            }
            StartCoroutine(ScrollToMyPosition(friendsRoot, friendIndex, rankStart, numOfPlayersRemoved, rankBeforeRemoving));
        }
    }

    /// <summary>
    /// Locks horizontal scrolling and lifts the player's avatar graphic out of its entry. It shows
    /// the old rank, fades the graphic in, then scrolls friendsRoot until the entry is centred.
    /// Next it plays the fall, sets the new rank, eases the shifted graphics back, puts the graphic
    /// back in its entry, and unlocks scrolling after 2 s.
    /// </summary>
    private IEnumerator ScrollToMyPosition(GameObject friendsRoot, int index, int previousIndex, int numOfPlayersRemoved, int previousRank)
    {
        ScrollRect scrollView = scrollViewRoot.GetComponent<ScrollRect>();
        scrollView.horizontal = false;
        GameObject myAvatar = friendsRoot.transform.GetChild(index).gameObject;
        GameObject graphic = myAvatar.transform.GetChild(0).gameObject;
        graphic.transform.SetParent(friendsRoot.transform.parent);
        graphic.transform.localPosition = Vector3.zero;
        WFriendHighScore myScore = myAvatar.GetComponent<WFriendHighScore>();
        myScore.index = previousRank;
        myScore.redniBroj.GetComponent<Text>().text = (previousRank + 1).ToString();
        myScore.SetRank();

        Animator animator = graphic.GetComponent<Animator>();
        animator.Play("FadeIn");

        yield return new WaitForSeconds(WTextureResources.AnimationClipLength(animator, "CompletedLevelAvatarFadeIn"));

        // The starting distance is measured once, so the fraction of the path travelled can be
        // computed each step.
        float distanceLandscape = Mathf.Abs(myAvatar.transform.position.x);
        float distancePortrait = Mathf.Abs(myAvatar.transform.position.y);

        while (true)
        {
            float distance;
            if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
            {
                distance = distanceLandscape;
            }
            else
            {
                distance = distancePortrait;
            }
            float acceleration = distance * 0.06f; //start acceleration will dependent from the distance needed to travel
            // Example: a distance of 10 gives 0.6; 50 gives 3, which is clamped to 2; 1 gives
            // 0.06, which is raised to 0.1.
            acceleration = Mathf.Clamp(acceleration, 0.1f, 2f);

            if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
            {
                if (Mathf.Abs(myAvatar.transform.position.x) < 0.05f)
                    break;
            }
            else
            {
                if (Mathf.Abs(myAvatar.transform.position.y) < 0.05f)
                    break;
            }


            float delta;
            if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
            {
                delta = distance - Mathf.Abs(myAvatar.transform.position.x);
            }
            else
            {
                delta = distance - Mathf.Abs(myAvatar.transform.position.y);
            }

            // delta is the fraction of the distance travelled, from 0 to 1. The sine of it peaks
            // halfway, so the speed eases in and out. At the start the sine is 0, and it is
            // replaced with 0.02 so movement can begin.
            delta /= distance;

            float sine = Mathf.Sin(delta * Mathf.PI);
            if (sine <= 0f)
                sine = 0.02f;

            float speed = sine * acceleration;

            friendsRoot.transform.Translate(speed, 0f, 0f);
            yield return new WaitForFixedUpdate();
        }

        // Removes whatever offset is left after the loop's 0.05 tolerance.
        if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            friendsRoot.transform.Translate(0f - myAvatar.transform.position.x, 0f, 0f);
        }
        else
        {
            friendsRoot.transform.Translate(0f - myAvatar.transform.position.y, 0f, 0f);
        }

        animator.Play("Fall");
        yield return new WaitForSeconds(WTextureResources.AnimationClipLength(animator, "CompletedLevelAvatarFall") * 0.5f);

        myScore.index = index;
        myScore.redniBroj.GetComponent<Text>().text = (index + 1 + numOfPlayersRemoved).ToString();
        myScore.SetRank();

        if (numOfPlayersRemoved < 0)
            numOfPlayersRemoved = 0;

        while (true)
        {
            bool done = false;
            for (int i = (index + 1); i <= previousIndex; i++)
            {
                // Each step removes 20% of a graphic's offset, so 120 becomes 96, then 76.8, and
                // so on. The loop ends as soon as any one of the graphics is within 0.05.
                friendsRoot.transform.GetChild(i).GetChild(0).transform.localPosition -= friendsRoot.transform.GetChild(i).GetChild(0).transform.localPosition * 0.2f;
                if (Mathf.Abs(friendsRoot.transform.GetChild(i).GetChild(0).transform.localPosition.x) < 0.05f)
                {
                    done = true;
                }
            }
            if (done)
                break;
            yield return new WaitForFixedUpdate();
        }
        graphic.transform.SetParent(myAvatar.transform);
        graphic.transform.localPosition = Vector3.zero;

        yield return new WaitForSeconds(2f);

        scrollView.elasticity = 0.1f;
        scrollView.horizontal = true;
    }
}
