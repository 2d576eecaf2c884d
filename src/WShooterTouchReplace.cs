/*
 * Plays the shooter's Shooter_SwapBalls animation when MouseUp is called, unless paused, the first
 * touch has not ended, or the level tutorial is on.
 */
using UnityEngine;

public class WShooterTouchReplace : MonoBehaviour
{
    public WShooter shooter;
    public void MouseUp()
    {
        if (!WMain.isGamePaused)
        {

            // Plays the swap animation on touch or mouse release outside the tutorial.
            if (Input.touchCount == 0 || Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                if (!WPopupLevelTutorial.tutorialON)
                {
                    WDebug.Log("Shooter replace ball started");
                    shooter.GetComponent<Animator>().Play("Shooter_SwapBalls");
                    WDebug.Log("Shooter replace ball finished");
                }
                
            }
        }
    }
}
