/*
 * Tapping an active area after game start, unpaused and outside the tutorial, moves the shooter
 * there.
 */
using UnityEngine;

public class WShooterReplaceArea : MonoBehaviour
{
    public bool isActive;
    public void MouseUp()
    {
        if (isActive && WMain.Instance.gameIsStarted && !WMain.isGamePaused && !WTutorialManager.Instance.IsTutorialOn())
        {
            WShooter.instance.ReplaceShooter(this);
        }
    }
}
