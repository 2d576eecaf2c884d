using System;

/// <summary>
/// One quest of the player's list, saved inside the player record and changed in place by
/// WQuests and WQuestPrefab.
/// </summary>
public class Quest {
	public string title;
	public int requiredCount;
	public int completedCount;
	public int rewardAmount;
	public WQuests.RewardType rewardType;
	public WQuests.QuestType questType;
	public DateTime startTime;
	public bool isActive;
	public bool isCompleted;
	public WBallType ballPrimary;
	public WBallType ballSecondary;
	public WQuests.QuestCondition condition;

	// The description and the image are not stored; every caller passes null for them.
	public Quest(string title, object description, object image, int requiredCount, int completedCount, int rewardAmount, WQuests.RewardType rewardType, WQuests.QuestType questType, DateTime startTime, bool isActive, WBallType ballPrimary, WBallType ballSecondary, WQuests.QuestCondition condition) {
		this.title = title;
		this.requiredCount = requiredCount;
		this.completedCount = completedCount;
		this.rewardAmount = rewardAmount;
		this.rewardType = rewardType;
		this.questType = questType;
		this.startTime = startTime;
		this.isActive = isActive;
		this.ballPrimary = ballPrimary;
		this.ballSecondary = ballSecondary;
		this.condition = condition;
	}
}
