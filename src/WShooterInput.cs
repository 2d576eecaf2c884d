using UnityEngine;

public class WShooterInput : MonoBehaviour
{

    public WShooter shooter;
    private void Update()
    {
        if (!WMain.isGamePaused && WMain.Instance.gameIsStarted)
        {
            if (CanShooterRotateTouch())
            {
                // Aims at the first touch each frame unless a booster is blocking.
                shooter.SetRotationOfShooter(Input.GetTouch(0).position);
            }
            // Right mouse release plays the swap animation, but not during the tutorial or when
            // the next ball has type any.
            if (Input.GetMouseButtonUp(1) && !WPopupLevelTutorial.tutorialON && shooter.nextBallToShoot.Type != WBallType.any)
            {
                shooter.GetComponent<Animator>().Play("Shooter_SwapBalls");
            }
        }
    }

    public void MouseUp()
    {
        if (!WMain.isGamePaused)
        {

            // Fires when the first touch ends, or on a mouse release (no touch is active).
            if (Input.touchCount == 0 || Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                if (shooter.CanShoot() && shooter.currentBallToShoot != null && shooter.ShotCurentBall())
                {
                    // A new ball is loaded only when the shot actually left the shooter; a booster
                    // shot keeps the current ball.
                    shooter.CreateBallForShooter();
                }

            }
        }
    }

    public bool CanShooterRotateMouse()
    {
        if (Input.mousePresent && !shooter.boosterBlocking)
        {
            return true;
        }
        return false;
    }
    public bool CanShooterRotateTouch()
    {
        if (Input.touchCount > 0 && !shooter.boosterBlocking)
        {
           
            return true;
        }
        return false;
    }
}
