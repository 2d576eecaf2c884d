/*
 * Holds the text, image and scrollbar widgets of one chapter entry and offers a setter for each.
 * Every setter does nothing when its widget is not assigned, so a layout may leave any of them
 * out.
 */
using UnityEngine;
using UnityEngine.UI;

public class WChapter : MonoBehaviour {
    public Text chapterName;
    public Text chapterNumber;
    public Text chapterLevels;
    public Text chapterProgress;
    public Image chapterImage;
    public Scrollbar chapterenterScrollBar;
    public Button chapterSelectButton;
    public Button chapterenterButton;
    public void SetChapterName(string chapterName)
    {
        if (this.chapterName != null)
        {
            this.chapterName.text = chapterName;
        }
       
    }
    public void SetChapterNumber(int chapterNumber)
    {
        if (this.chapterNumber != null)
        {
            this.chapterNumber.text = chapterNumber.ToString();
        }
       
    }
    public void SetChapterLevels(string chapterLevels)
    {
        if (this.chapterLevels != null)
        {
            this.chapterLevels.text = chapterLevels;
        }
       
    }
    public void SetChapterProgress(string chapterProgress)
    {
        if (this.chapterProgress != null)
        {
            this.chapterProgress.text = chapterProgress;
        }
        
    }
    public void SetChapterImage( Sprite chapterImage)
    {
        if(this.chapterImage != null )
        {
        this.chapterImage.sprite = chapterImage;
        }
    }
    public void SetChapterScroolbar(float chapterscrollBarSize)
    {
        if (chapterenterScrollBar != null)
        {
            // Unity clamps a scrollbar's size to the range 0 to 1, and the size is the handle's
            // share of the track, so 0.25 gives a handle a quarter of the track long.
            chapterenterScrollBar.size = chapterscrollBarSize;
        }
    }
}
