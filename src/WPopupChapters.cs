/*
 * Builds a horizontally snapping list of chapter cards, one for each entry in WPlayer.GetChapters,
 * and lets the player jump to a map part from it. Awake clears the new-chapters flag and then
 * creates the cards. Completed or in-progress cards go up to the current chapter and locked cards
 * follow it. All of them are parented to the scrolling panel and stored in ChaptersObjects. On the
 * first Update the scroll view snaps to the player's chapter. Every Update then rescales each card
 * by its distance from the view's center and scales the title and scroll view for the screen
 * orientation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System;
using System.Collections.Generic;

public class WPopupChapters : WPopup
{
	public Button closePopupButton;
	private WSceneController.ScreenOrientationState currState = WSceneController.ScreenOrientationState.LANDSCAPE;

	public GameObject chapterInProgress;
	public GameObject chapterCompleted;
	public GameObject chapterLocked;
	public GameObject titleRoot;
	public Sprite[] chapterImages;

	private const int CHAPTERS_NO = 13;
	public RectTransform ChaptersScrollingPanel;
    public GameObject ChaptersScrollView;
	/// <summary>
	/// Holds one card per chapter at index chapter number minus 1, filled by SetChapters; resizeAll
	/// walks it every frame.
	/// </summary>
	private GameObject[] ChaptersObjects;
	private float[] distance;
	/// <summary>
	/// Start sets this so the first Update, which runs after Awake has built the cards, snaps the
	/// scroll view once and then clears it.
	/// </summary>
	private bool firstUpdate;

	public override void Hide()
	{
		ClosePopup();
	}
	public override void OnEndAnimation() {	}

   	private void ClosePopup()
	{
		WSingletonePopupController.Instance.HidePopup (WSingletonePopupController.PopupType.PopupChapters);
	}

	public override void OnShow(object[] param)
	{
        closePopupButton.onClick.AddListener(() => {
            ClosePopup(); });
	}

	/// <summary>
	/// Loads the map part only when it differs from the one on screen, passing ClosePopup as the
	/// callback so the popup closes after loading; picking the current chapter just closes.
	/// </summary>
	private void LoadChapter(int chapterNumber)
	{
		if (chapterNumber != WSceneMap.currentMapPart)
		{
			WSceneMap.LoadMapPart(chapterNumber, ClosePopup);
		}
		else
		{
			ClosePopup();
		}
	}

	/// <summary>
	/// A null button is skipped; otherwise the lambda captures the chapter number passed for this
	/// card, so each button loads its own chapter.
	/// </summary>
	private void AddActionListener(int chapterNumber, Button button)
	{
		if (button != null)
		{
			int tempChapterNumber = chapterNumber;
			button.onClick.AddListener(()=>{LoadChapter(tempChapterNumber);});
		}
	}


	void Awake()
	{
                // Resets the new-chapters flag to 0 and refreshes its display on the map before
                // the cards are built.
                WSceneMap.SetShowNewChaptersFlag(0);
                WSceneMap.instance.ShowNewChaptersFlag();
                SetChapters();
                distance = new float[CHAPTERS_NO];
    }

	void SetChapters()
	{
		int allLevelsScore = WPlayer.GetLevelScores ().Count;
		// Chapters 1 up to this one get playable cards and the rest are locked. When every level
		// has a score, this is the last chapter. Otherwise it is the chapter holding the next unplayed
		// level, e.g. 20 scores gives the chapter of level 21.
		int lastChapterWithStarts = WPlayer.GetLevelScores().Count == WMetaData.GetNumberOfAllLevels() ? WPlayer.GetChapters().Count : WPlayer.GetChapterNumber (allLevelsScore+1);
		Dictionary<int, Chapter> chapters = WPlayer.GetChapters ();
		// Sized by chapter count; both loops read chapters[i] for i from 1 to Count, so chapters
		// must be keyed 1 to Count or the lookup throws.
		ChaptersObjects = new GameObject[chapters.Count];

		GameObject chapterCard = new GameObject();

		for (int i = 1; i <= lastChapterWithStarts; i++) {
			Chapter chapter = chapters[i];
			// A chapter with all its stars gets the completed card; otherwise the in-progress card
			// shows the collected fraction, e.g. 12 of 30 stars gives a bar value of 0.4 and the
			// text "12/30".
			if(chapters[i].starsCollected == chapters[i].starsAvailable)
			{
				chapterCard = Instantiate(chapterCompleted) ;
				AddActionListener(i, chapterCard.GetComponent<WChapter>().chapterenterButton); 
				chapterCard.GetComponent<WChapter>().SetChapterNumber(i);	
			}
			else{
				chapterCard = Instantiate(chapterInProgress);
				// The float cast keeps the division from truncating; 12/30 in integers would be 0.
				float tempScrollbarValue = (float)chapter.starsCollected/chapter.starsAvailable;
				chapterCard.GetComponent<WChapter>().SetChapterScroolbar(tempScrollbarValue);
				chapterCard.GetComponent<WChapter>().SetChapterProgress(chapter.starsCollected + "/" + chapter.starsAvailable);
				AddActionListener(i, chapterCard.GetComponent<WChapter>().chapterenterButton); 
				chapterCard.GetComponent<WChapter>().SetChapterNumber(i);
			}
			chapterCard.GetComponent<WChapter>().SetChapterLevels("LEVELS " + chapter.startLevel + "-" + chapter.endLevel);
			// Unlocked chapters use chapterImages[i], so the array needs at least Count + 1
			// entries; index 0 is the image the locked cards use.
			chapterCard.GetComponent<WChapter>().SetChapterImage(chapterImages[i]);
            chapterCard.GetComponent<WChapter>().SetChapterName(chapters[i].name);
            chapterCard.transform.SetParent (ChaptersScrollingPanel.transform);
			// Scale and position are reset after reparenting so the card starts from the panel's
			// own space rather than values carried over by SetParent.
			chapterCard.transform.localScale = new Vector3 (1f, 1f, 1f);
			chapterCard.transform.localPosition = new Vector3 (0f, 0f, 0f);
			SetChapterSelectButton(chapterCard.GetComponent<WChapter>(), i);
			ChaptersObjects [i-1] = chapterCard;
		}

		// Chapters past lastChapterWithStarts get a locked card with no enter listener, only the
		// select button that scrolls to them.
		for (int i = lastChapterWithStarts + 1; i <= WPlayer.GetChapters().Count; i++) {
			chapterCard = Instantiate(chapterLocked);
			chapterCard.GetComponent<WChapter>().SetChapterImage(chapterImages[0]);
            chapterCard.GetComponent<WChapter>().SetChapterName(chapters[i].name);
            chapterCard.GetComponent<WChapter>().SetChapterNumber(i);
            chapterCard.transform.SetParent (ChaptersScrollingPanel.transform);
			chapterCard.transform.localScale = new Vector3 (1f, 1f, 1f);
			chapterCard.transform.localPosition = new Vector3 (0f, 0f, 0f);
			SetChapterSelectButton(chapterCard.GetComponent<WChapter>(), i);
			ChaptersObjects [i-1] = chapterCard;
		}
	}

	private void SetChapterSelectButton(WChapter chapter, int chapterNumber)
	{
		if (chapter.chapterSelectButton != null)
		{
            chapter.chapterSelectButton.onClick.AddListener(() =>
                {
                    SetFeatured(chapterNumber);
                });
        }
	}

	/// <summary>
	/// Scroll screens are numbered from 0 while chapters start at 1, and the cards were added in
	/// chapter order.
	/// </summary>
	private void SetFeatured(int chapterNumber)
	{
        ChaptersScrollView.transform.GetComponent<HorizontalScrollSnap>().SetScreen (chapterNumber-1);
	}

	void Start()
	{
        firstUpdate = true;
	}

	public void Update()
	{
		if(firstUpdate)
		{
			// Snaps to the chapter of the last scored level. If that level ends its map part and
			// levels remain, index chapter (one past chapter − 1) shows the next chapter, e.g. a
			// last level that ends chapter 2 gives screen 2, which is chapter 3.
			int lastLevel = WPlayer.GetLevelScores().Count;
			int chapter = WPlayer.GetChapterNumber(lastLevel);
			if(WMetaData.isLastLevelInMapPart(lastLevel) && WPlayer.GetLevelScores().Count != WMetaData.GetNumberOfAllLevels())
			{
				ChaptersScrollView.transform.GetComponent<HorizontalScrollSnap>().SetScreen (chapter);
			}
			else
			{
			ChaptersScrollView.transform.GetComponent<HorizontalScrollSnap>().SetScreen (chapter-1);
			}
			firstUpdate = false;
		}

		// With no chapter cards there is nothing to scale.
		if(ChaptersObjects.Length == 0)
		{
			return;
		}
		resizeAll ();
	}

	public void resizeAll()
	{
		float centerPosition = ChaptersScrollingPanel.transform.localPosition.x;

		for (int i = 0; i < ChaptersObjects.Length; i++)
		{
			float thisPosition = ChaptersObjects [i].transform.localPosition.x;
			// Distance of the card's center from the view's center: panel offset plus card offset
			// plus half the card's width.
			float distanceFromCenter = Math.Abs (centerPosition + thisPosition + ChaptersObjects [i].GetComponent<RectTransform> ().rect.width / 2);

			//resize
			float scale;
			if(WSceneController.state == WSceneController.ScreenOrientationState.PORTRAIT)
			{
				// Scale falls from 1 toward a floor of 0.5 with distance: 0 gives 1, 500 gives
				// about 0.67, and 1000 or more gives 0.5. Portrait multiplies by 0.8, so the
				// center card is 0.8 and the floor is reached at 600.
				scale = Mathf.Max(0.5f, 1 / (1 + distanceFromCenter / 1000f)*0.8f);
			}
			else{
				scale = Mathf.Max(0.5f, 1 / (1+distanceFromCenter / 1000f));
			}
			// Only the first child is scaled, so the card's own transform keeps the position the
			// panel gives it.
			ChaptersObjects [i].transform.GetChild(0).transform.localScale = new Vector3(scale, scale, 1f);
		}

		// Portrait enlarges the title, and the scroll view is larger on SceneMap than in other
		// scenes; landscape uses 1 and 0.75.
		if(WSceneController.state == WSceneController.ScreenOrientationState.PORTRAIT)
		{
            titleRoot.transform.localScale = new Vector3(1.4f, 1.4f, 1f);

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SceneMap")
            {
                ChaptersScrollView.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
            }
            else
            {
                ChaptersScrollView.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
            }

        }
		else
		{
			titleRoot.transform.localScale = new Vector3(1f,1f,1f);
			ChaptersScrollView.transform.localScale = new Vector3(0.75f,0.75f,1f);
		}
	}
}
