using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Get Potion popup class </summary>
public class WPopupGetPotion : WPopup
{
    /// <summary>
    /// Chooses where the potion flies and which parameters OnShow reads.
    /// </summary>
    public enum CauseOfOpening
    {
        QUESTS,
        GARDEN,
        STARS,
        ELSE
    }

    public GameObject potionImage; // image from prefab - pure visual representation of potions
    public Transform target; // sets on transfrom of Iano button (potion counter)
    public Text potionAmount;
    public Text potionPlayerAmount;

    private System.Action onHideAction;
    private bool isPotionFromQuests;
    public override void Hide()
    {
        // Resets the added-potion counter so the next showing starts from zero.
        WGameSettings.addedPotions = 0;
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupGetPotion);
        if (onHideAction != null)
        {
            onHideAction();
        }
    }

    public override void OnEndAnimation()
    {
    }

    // inicijalizacija popupa za skupljanje PT-a, dobavljanje podataka prosledjenih preko popup manager-a 
    public override void OnShow(object[] param)
    {
        potionAmount.text = WGameSettings.addedPotions.ToString();
        // A showing keeps no hide action or quest total from the one before.
        onHideAction = null;
        isPotionFromQuests = false;
        WPopupGetPotion.CauseOfOpening cause = (WPopupGetPotion.CauseOfOpening)param[0];
        switch (cause)
        {
            case WPopupGetPotion.CauseOfOpening.QUESTS:
                target = potionPlayerAmount.transform;
                potionPlayerAmount.transform.parent.gameObject.SetActive(true);
                // Shows the total before the reward so the counter can jump to the new value after
                // the flight.
                potionPlayerAmount.text = (WPlayer.GetPlayerPotions() - (int)param[1]).ToString();
                onHideAction = (System.Action)param[2];
                isPotionFromQuests = true;
                break;
            case WPopupGetPotion.CauseOfOpening.GARDEN:
                // Counter row is hidden for all causes but QUESTS, which is the only one that
                // shows a running total.
                target = WSceneGarden.Instance.dust.transform;
                potionPlayerAmount.transform.parent.gameObject.SetActive(false);
                break;
            case WPopupGetPotion.CauseOfOpening.STARS:
                target = WSceneMap.instance.gardenRoot.transform;
                potionPlayerAmount.transform.parent.gameObject.SetActive(false);
                onHideAction = (System.Action)param[1];
                break;
            case WPopupGetPotion.CauseOfOpening.ELSE:
                target = WSceneMap.instance.gardenRoot.transform;
                potionPlayerAmount.transform.parent.gameObject.SetActive(false);
                break;
            default:
                target = WSceneMap.instance.gardenRoot.transform;
                potionPlayerAmount.transform.parent.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary> Pokrece korutinu za slide </summary>
    public void SlidePotionIntoTarget()
    {
        StartCoroutine(SlidePotionIntoGarden());
    }

    /// <summary> Korutina koja prikazuje slide PT-a od dugmeta do popup-a za prebacivanje u baštu </summary>
    private IEnumerator SlidePotionIntoGarden()
    {
        // The potion reaches the target in about 0.15 seconds, interpolating from its start point
        // each frame.
        float elapsedTime = 0.0f; // vreme koje je proslo od pocetka animacije
        float time = 0.15f; // vreme potrebno za prelazak potiona od homescena do gardensecne

        Vector3 potionCurrentPosition = potionImage.transform.position;
        while (elapsedTime < time)
        {
            // The loop stops before t reaches 1, so the potion may end just short of the target.
            potionImage.transform.position = Vector3.Lerp(potionCurrentPosition, target.transform.position, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Scene-specific follow-ups run only once the flight has finished.
        if (SceneManager.GetActiveScene().name == "SceneMap")
        {
            // On dust add animation
            foreach (var animator in WSceneMap.instance.hudAnimators)
            {
                animator.Play("GardenIconJumpUp");
            }
            WSceneMap.instance.CheckRewards();
        }
        if (SceneManager.GetActiveScene().name == "SceneGarden")
        {
            if (WDialogueManager.Instance.isGardenTutorialActive)
            {
                WSceneGarden.Instance.DoPortalTutorial();
            }
            WSceneGarden.Instance.SetStates();
        }
        if (isPotionFromQuests)
        {
            this.potionPlayerAmount.text = WPlayer.GetPlayerPotions().ToString();
            // Keeps the updated quest total visible for one second before closing.
            yield return new WaitForSeconds(1.0f);
        }
        
        Hide(); // skloni popup kojim se skuplja PT
    }
}
