/*
 * Runs the thunder booster. Enabling the object locks the booster buttons and sets game flow to
 * STANDING. ZapBalls spawns the flash, destroys balls through WBallsDestroyer and updates the
 * Thunder counter. After 1.5 seconds it unlocks the buttons, restores game flow and destroys
 * itself.
 */
using UnityEngine;

public class WBooster1Ball : MonoBehaviour
{
    public GameObject lightningFlash;
    public WBooster1Ball()
    {
    }

    #region unity methods
    void OnEnable()
    {
        WHUD.instance.SetBoosterButtonsInteractable(false);
        WMain.GF = WMain.GameFlow.STANDING;
    }
    #endregion

    #region public methods
    public void ZapBalls()
    {
        Instantiate(lightningFlash);
        WBallsDestroyer.DestroyEverySecond();
        WHUD.instance.ActivateBoosterCancelButton(false);
        WHUD.instance.BoosterCountersFix(WHUD.BoosterType.Thunder);
        StartCoroutine(DestroyMe());
    }
    #endregion
    #region private methods
    private System.Collections.IEnumerator DestroyMe()
    {
        yield return new WaitForSeconds(1.5f);
        WHUD.instance.SetBoosterButtonsInteractable(true);
        WMain.SetGameFlowByPowerUpActive();
        Destroy(this.gameObject);
    }
    #endregion
}
