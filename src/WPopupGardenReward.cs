/*
 * Shows a garden chest whose rewards are revealed and granted when it is opened. OnShow takes
 * parallel lists of reward keys and counts, shows the chest and wires the buttons: Open plays the
 * open animation and Close starts hidden. OpenChest swaps the buttons, creates one item per reward
 * with its sprite, amount and name, grants the rewards and saves. Hide refreshes the garden's
 * rewards and HUD, and at exactly two garden upgrades it shows the upgrade tip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class WPopupGardenReward : WPopup {

    public GameObject rewardPrefab;
    public GameObject rootRewards;
    public GameObject chest;
    public Button openChest;
    public Button closePopup;
    /// <summary>
    /// rewardsList[i] and countsList[i] describe the same reward; countsList must be at least as
    /// long, or indexing throws.
    /// </summary>
    public List<string> rewardsList;
    public List<int> countsList;

    int amountOfGold;
    int chestNumber;
    public override void OnShow(object[] param)
    {
        rewardsList = (List<string>)param[0];
        countsList = (List<int>)param[1];
        chest.SetActive(true);
        SetButtons();
    }

    /// <summary>
    /// Public and not called in this class; it reads the lists that OnShow stored.
    /// </summary>
    public void OpenChest()
    {
        openChest.gameObject.SetActive(false);
        closePopup.gameObject.SetActive(true);
        SetPicture(rewardsList, countsList);
        AddReward(rewardsList, countsList);
    }
    
    private Sprite GetRewardSprite(string reward)
    {
        Sprite result;
        // Unknown keys fall back to the Potion sprite, which must itself be present in
        // WQuests.rewards.
        if (WQuests.rewards.TryGetValue(reward, out result))
        {
            return result;
        }
        else
        {
            Debug.Log("FAILED TO LOAD SPRITE. Sprite is Potion.");
            result = WQuests.rewards["Potion"];
            return result;
        }
    }

    public void SetPicture(List<string> rewards, List<int> count)
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            Sprite rewardSprite = GetRewardSprite(rewards[i]);

            GameObject rewardItem = Instantiate(rewardPrefab);
            rewardItem.transform.SetParent(rootRewards.transform);
            rewardItem.transform.localScale = new Vector3(1f, 1f, 1f);
            rewardItem.transform.localPosition = new Vector3(0f, 0f, 0f);

            // The prefab's first three children must be, in order, the image, the amount text and
            // the name text.
            rewardItem.transform.GetChild(0).GetComponent<Image>().sprite = rewardSprite; //Set Reward image
            rewardItem.transform.GetChild(1).GetComponent<Text>().text = GetRewardAmount(rewards[i], count[i]); //Set reward amount
            rewardItem.transform.GetChild(2).GetComponent<Text>().text = GetRewardName(rewards[i]); //Set reward name 
        }

    }

    /// <summary>
    /// Keys are case-sensitive, and an unknown key gives an empty name.
    /// </summary>
    private string GetRewardName(string reward)
    {
        switch (reward)
        {
            case "Booster1":
                return WLocalization.Get("thunderbolt");

 
            case "Booster2":
                return WLocalization.Get("shockwave");

            case "Booster3":
                return WLocalization.Get("superstorm");

            case "Lives":
                return WLocalization.Get("lives");

            case "InfinityLives":
                return WLocalization.Get("infinity_lives");
            case "Potion":
                return WLocalization.Get("magic_potion");

            default:
                return string.Empty;    
        }
    }

    private string GetRewardAmount(string reward, int amount)
    {
        string result = string.Empty;
        switch (reward)
        {
            case "Booster1":

            case "Booster2":

            case "Booster3":

            case "Lives":

            case "Potion":
                // A count of 1 shows no text and 3 shows "x3"; infinite lives show a duration
                // instead, e.g. 15 becomes "15 minutes".
                if (amount > 1)
                    result = "x" + amount;
                return result;

            case "InfinityLives":
                return amount + " " + WLocalization.Get("minutes");
            default:
                return string.Empty;
        }
    }
    
    private void SetButtons()
    {
        UnityEngine.Events.UnityAction callClose = delegate {
            GetComponent<Animator>().Play("GardenChest_out"); //out
        };
        closePopup.onClick.AddListener(callClose);
        // Close stays hidden until OpenChest shows it, so the rewards are granted before the popup
        // can be closed.
        closePopup.gameObject.SetActive(false);

        UnityEngine.Events.UnityAction callOpen = delegate
        {
            GetComponent<Animator>().Play("GardenChest_open"); //open
        };
        openChest.onClick.AddListener(callOpen);
    }

    /// <summary>
    /// Plays the out animation on every reward item under rootRewards.
    /// </summary>
    public void Close()
    {
        foreach (Transform reward in rootRewards.transform)
        {
            reward.gameObject.GetComponent<Animator>().Play("PulsingRewardAnim_out");
        }
    }

    public override void Hide()
    {
        // Plays on animator layer 1, then rebuilds the garden's rewards by unsetting and setting
        // them again.
        WSceneGarden.Instance.HUDanimator.Play("HUDChest_return",1);
        WSceneGarden.Instance.UnsetRewards();
        WSceneGarden.Instance.SetRewards();

        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupGardenReward);
        // The literal text passed to the info popup is used as its localization key.
        if(WPlayer.garden.totalUpgrades == 2){
            WSceneGarden.Instance.tutorialObject3.SetActive(true);
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupGardenButtonInfo, new object[] {"Upgrade Garden elements \n for more prizes!"});
        }
    }


    public void AddReward(List<string> rewards, List<int> rewardCounts)
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            string reward = rewards[i];
            int amount = rewardCounts[i];

            if (reward.Contains("Booster"))
            {
                // The booster type is the key's last character, e.g. "Booster3" gives 3; a last
                // character that is not a digit makes Convert.ToInt32 throw.
                char boosterDigit = reward[reward.Length - 1];
                int boosterType = Convert.ToInt32(boosterDigit.ToString());
                WPlayer.UpdatePlayerBoosters(boosterType, amount, WPlayer.GetLevelScores().Count);
                WDebug.Log("Boosters Type " + boosterType + " Added: " + amount);
            }
            else if(reward.Equals("Lives"))
            {
                WDebug.Log("test lives");
                WPlayer.AddPlayerLives(amount, "gardenReward");
            }
            else if(reward.Equals("Potion"))
            {
                WPlayer.AddPlayerPotions(amount);
            }
            else if(reward.Equals("InfinityLives"))
            {
                // The count is shown in minutes and passed multiplied by 60, e.g. 15 becomes 900.
                WPlayer.SetInfinityLivesPlay(amount * 60);
            }
        }

        Save();

    }
    
    /// <summary>
    /// Saves with only the Potion parameter in the list, under the key "Garden_reward_claimed".
    /// </summary>
    private void Save()
    {
        List<DBSaveParameter> list = new List<DBSaveParameter>();
        list.Add(DBSaveParameter.Potion);
        WSaveLoad.Instance.SaveData("Garden_reward_claimed", list);
    }

    public override void OnEndAnimation()
    {
    }
    
}
