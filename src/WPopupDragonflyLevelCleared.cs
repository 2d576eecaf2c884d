/*
 * Shows a level-cleared message for a short time while the game is paused. It then routes to the
 * rewind popup or the level-complete popup depending on how the level ended.
 */
using UnityEngine;

public class WPopupDragonflyLevelCleared : WPopup {

    public float tempTimeInLevel = 2f;

    public override void OnShow(object[] param)
    {
        WMain.isGamePaused = true;
        WMain.PopupTimeIsUpShown = true;
    }

    public override void Hide()
    {
        WMain.isGamePaused = false;
        WMain.PopupTimeIsUpShown = false;
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupDragonflyLevelCleared);

        // A loss opens the rewind popup and a win the level-complete popup; any other end cause
        // opens nothing.
        if (WEndLevel.GetEndGameCause() == WEndLevel.EndGameCause.LOOSE)
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelRewind, null);
        }
        else if (WEndLevel.GetEndGameCause() == WEndLevel.EndGameCause.WIN)
        {
            WSceneGame.OpenPopupLevelComplete();
        }
    }

    public override void OnEndAnimation()
    {
		
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Counts down tempTimeInLevel, 2 seconds by default, and once it reaches zero plays the
        // out animation on every following frame.
        tempTimeInLevel -= Time.deltaTime;
        if (tempTimeInLevel <= 0)
        {
            GetComponent<Animator>().Play("DragonflyCleared_out"); //out
        }
	}


}
