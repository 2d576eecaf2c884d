/*
 * Forwards chest open, close and hide-rewards calls to a garden reward popup: opening sets the
 * picture from the popup's own reward and count lists and adds those rewards, closing hides the
 * popup, and hiding plays each reward child's exit animation.
 */
using UnityEngine;

public class ChestAnimEventHolder : MonoBehaviour
{

    public WPopupGardenReward chestPopup;

    public void chestOpen()
    {
        chestPopup.SetPicture(chestPopup.rewardsList, chestPopup.countsList);
        chestPopup.AddReward(chestPopup.rewardsList, chestPopup.countsList);

    }

    public void chestClose()
    {
        chestPopup.Hide();
    }

    public void chestHideRewards()
    {
        foreach (Transform child in chestPopup.rootRewards.transform)
        {
            child.gameObject.GetComponent<Animator>().Play("PulsingRewardAnim_out");

            
        }
    }
}
