/*
 * Shows a reward of a given type and amount, then grants it once AnimationAction runs. OnShow
 * reads the type, the amount and whether this is a quest reward from param, fills the image and
 * texts, and makes OK play the out animation. AnimationAction grants the reward and hides the
 * popup. For rewards that are not quest rewards it also opens the level-play popup for the next
 * level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class WPopupClaimReward : WPopup 
{
	public Button okPopupButton;
	public Text infoText;
	public GameObject rewardImage;
	public Text rewardNameText;
	public Sprite booster1Sprite;
	public Sprite booster2Sprite;
	public Sprite booster3Sprite;
	public Sprite goldSprite;
	public Sprite lifeSprite;
	public Sprite potionsSprite;

	private string rewardType;
	private int amount;
	private bool questReward;

	private Dictionary<string, Sprite> allSprites;

	void Start () 
	{
	}

	void Update () 
	{
	}

	public override void Hide()
	{
		ClosePopup();		
	}

	public void ClosePopup()
	{
		WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupClaimReward);
	}

	public override void OnEndAnimation() { }

	public override void OnShow(object[] param)
	{
		WSingletoneAudioController.Instance.PlaySound("winPopup");
		// param[0] is the reward type key and param[1] must be text convertible to an int, or
		// Convert.ToInt32 throws FormatException; a third element of any value marks a quest
		// reward.
		rewardType = param[0].ToString();
		amount = Convert.ToInt32(param[1].ToString());
        if(param.Length == 3)
        {
            questReward = true;
        }
        else
        {
            questReward = false;
        }
		

		SetSpriteAndInfoText(rewardType);

        // OK only starts the out animation; the reward is granted later in AnimationAction.
        UnityEngine.Events.UnityAction okAction = delegate 
        {
            GetComponent<Animator>().Play("PopupClaimReward_out"); //out
        };
        okPopupButton.onClick.AddListener(okAction);
	 

	}

    /// <summary>
    /// Public and not called in this class; it uses rewardType and amount stored by OnShow, so
    /// OnShow must run first.
    /// </summary>
    public void AnimationAction()
    {
        ClaimReward(rewardType, amount);
        Hide();
        if (!questReward)
        {
            // The next level is one past the scored count, or the last level when all are scored:
            // 20 scored of 60 gives 21, 60 of 60 gives 60.
            int scoredLevels = WPlayer.GetLevelScores().Count;
            int nextLevel = 0;
            if (scoredLevels < WMetaData.GetNumberOfAllLevels())
            {
                nextLevel = scoredLevels + 1;
            }
            else
            {
                nextLevel = scoredLevels;
            }

            WMetaData.currentLevel = nextLevel;
            WSceneMap.pressedButton = nextLevel;
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelPlay, new object[] {nextLevel});
        }

    }

	/// <summary>
	/// An unknown type grants nothing; the booster updates also pass the number of scored levels.
	/// </summary>
	private void ClaimReward(string rewardType, int amount)
	{
		switch (rewardType)
		{
		case "booster1":
			WPlayer.UpdatePlayerBoosters(1, amount, WPlayer.GetLevelScores().Count);
			break;
		case "booster2":
			WPlayer.UpdatePlayerBoosters(2, amount, WPlayer.GetLevelScores().Count);
			break;
		case "booster3":
			WPlayer.UpdatePlayerBoosters(3, amount, WPlayer.GetLevelScores().Count);
			break;
		case "potions":
			WPlayer.AddPlayerPotions(amount);
			break;
		case "life":
			WPlayer.AddPlayerLives(amount, "claimReward");
			break;
		case "gold":
			WPlayer.AddPlayerGold(amount, "Claimreward", null);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Boosters use their own name and info keys, while gold, life and potions use the type itself
	/// as the name key. An unknown type leaves the previous image and texts in place.
	/// </summary>
	private void SetSpriteAndInfoText(string rewardType)
	{
		switch (rewardType)
		{
		case "booster1":
			rewardImage.GetComponent<Image>().sprite = booster1Sprite;
			infoText.GetComponent<Text>().text = WLocalization.Get("superstorm_info");
			rewardNameText.GetComponent<Text>().text = WLocalization.Get("superstorm") + " x " + amount;
			break;
		case "booster2":
			rewardImage.GetComponent<Image>().sprite = booster2Sprite;
			infoText.GetComponent<Text>().text = WLocalization.Get("thunderbolt_info");
			rewardNameText.GetComponent<Text>().text = WLocalization.Get("thunderbolt") + " x " + amount;
			break;
		case "booster3":
			rewardImage.GetComponent<Image>().sprite = booster3Sprite;
			infoText.GetComponent<Text>().text = WLocalization.Get("shockwave_info");
			rewardNameText.GetComponent<Text>().text = WLocalization.Get("shockwave") + " x " + amount;
			break;
		case "gold":
			rewardImage.GetComponent<Image>().sprite = goldSprite;
			infoText.GetComponent<Text>().text = WLocalization.Get("gold_reward_info");
			rewardNameText.GetComponent<Text>().text = WLocalization.Get(rewardType) + " x " + amount;
			break;
		case "life":
			rewardImage.GetComponent<Image>().sprite = lifeSprite;
			infoText.GetComponent<Text>().text = WLocalization.Get("life_reward_info");
			rewardNameText.GetComponent<Text>().text = WLocalization.Get(rewardType) + " x " + amount;
			break;
		case "potions":
			rewardImage.GetComponent<Image>().sprite = potionsSprite;
			rewardNameText.GetComponent<Text>().text = WLocalization.Get(rewardType) + " x " + amount;
			infoText.GetComponent<Text>().text = WLocalization.Get("potions_reward_info");
			break;
		default:
			break;
		}
	}
}
