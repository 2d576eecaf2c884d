/*
 * Builds, randomizes, tracks and replaces the player's quests. The shared list lives in
 * WPlayer.quests and is created lazily in CheckIfCompletedQuests once the player has more than 20
 * level scores. RandomizeQuest sets each quest's target, reward and localized title from the
 * current map part, level count and a random roll. CheckIfCompletedQuests adds progress from each
 * level's stats, and AddUpgradedGardenArea adds garden progress. SwapQuests puts the entry at
 * index 3 into play with fresh random values and then resets or drops the quest it replaces. The
 * static sprite dictionaries are filled once, in the first instance's Awake, so lookups must come
 * after that.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class WQuests : MonoBehaviour
{
	public  enum RewardType {POTIONS, GOLD, LIVES}
	public  enum QuestType {BALLS, LEVELS, GARDEN, SPECIAL, STARS, BOOSTERS, FLOWERS, COMBOS, DESMOND, DESTROYEDWITH}
	public  enum QuestCondition {NORMAL, SPECIAL} 
    /// <summary>
    /// Static and shared by every instance; GetQuestList sets it to 1 each time it builds a list.
    /// </summary>
    public static int questVersion;
    /// <summary>
    /// FillQuests reads indices 0 through 25 here, so the inspector list needs at least 26 sprites
    /// or Awake throws ArgumentOutOfRangeException; spriteRewards likewise needs at least 6 for
    /// FillRewards.
    /// </summary>
    public List<Sprite> spriteBalls;
    public List<Sprite> spriteRewards;
    public Sprite[] avatarImages;

    /// <summary>
    /// Keyed by plain color names, by WBallType enum names for special, combo and booster balls,
    /// and by scene words such as "garden" or "stand"; "any" reuses the red sprite at index 0.
    /// </summary>
    public static Dictionary<string, Sprite> questImage;

    public static Dictionary<string, Sprite> rewards;

    /// <summary>
    /// DateTime.Now is read once, when the static fields initialize, so these times count from then
    /// and not from when an entry is read. Only six of the ten quest types have an entry here.
    /// </summary>
    public static Dictionary<QuestType, Quest> defaultQuests = new Dictionary<QuestType, Quest>()
    {
        {QuestType.BALLS, new Quest("quest1",null, null, 1, 0, 100, RewardType.POTIONS, QuestType.BALLS, DateTime.Now.AddSeconds(20), false,  WBallType.any, WBallType.any, QuestCondition.NORMAL)},
        {QuestType.LEVELS, new Quest("quest2",null, null,1, 0, 200, RewardType.POTIONS, QuestType.LEVELS, DateTime.Now.AddMinutes(2), false, WBallType.any, WBallType.any, QuestCondition.NORMAL)},
        {QuestType.GARDEN, new Quest("quest3",null, null,1, 0, 300, RewardType.POTIONS, QuestType.GARDEN, DateTime.Now.AddMinutes(3), false, WBallType.any, WBallType.any, QuestCondition.NORMAL)},
        {QuestType.STARS, new Quest("quest4",null, null,1, 0, 400, RewardType.POTIONS, QuestType.STARS, DateTime.Now.AddMinutes(4), false, WBallType.any, WBallType.any, QuestCondition.NORMAL)},
        {QuestType.SPECIAL, new Quest("quest5",null, null,1, 0, 500, RewardType.POTIONS, QuestType.SPECIAL, DateTime.Now.AddMinutes(5), false, WBallType.any, WBallType.any, QuestCondition.NORMAL)},
        {QuestType.BOOSTERS, new Quest("quest6",null, null,1, 0, 500, RewardType.POTIONS, QuestType.BOOSTERS, DateTime.Now.AddMinutes(5), false, WBallType.any, WBallType.any, QuestCondition.NORMAL)}
    };

    /// <summary>
    /// The order matters to RandomizeQuest: index 0 is any, 1 to 6 are the six plain colors, and 7
    /// onward are special kinds. Inserting an entry before index 7 changes which balls each random
    /// range can pick.
    /// </summary>
    public static WBallType[] possibleTypesForBallsQuest = {WBallType.any, WBallType.red, WBallType.green, WBallType.blue, WBallType.purple, WBallType.yellow, WBallType.orange, WBallType.red_stop, WBallType.red_slow, WBallType.red_reverse, WBallType.red_plus5, WBallType.mine_ball, WBallType.pearl_ball, WBallType.firefly_ball, WBallType.ball_dragonFly, WBallType.skull_ball};
    public static WBallType[] possibleComboTypes = {WBallType.colorBomb_ball, WBallType.megawokafire_ball, WBallType.firechakra_ball  };
    /// <summary>
    /// Index 0 (any) must stay first. BOOSTERS quests unlock a growing prefix of this array by
    /// level count, and CheckIfCompletedQuests sums the entries from index 1 onward when a quest
    /// accepts any booster.
    /// </summary>
    public static WBallType[] possibleBoosterTypes = {WBallType.any, WBallType.thunder_ball, WBallType.fire_ball, WBallType.light_ball  };
    public static WBallType[] destroyerTypes = { WBallType.firechakra_ball};

    protected WQuests()
    {
    }

    /// <summary>
    /// Only the first instance fills the static dictionaries and survives scene loads, also when
    /// Instance found it before its Awake. Later copies destroy themselves, which also stops
    /// Dictionary.Add from throwing on duplicate keys.
    /// </summary>
    void Awake()
    {
        if (WQuests.instance == null || WQuests.instance == this)
        {
            // The dictionaries are recreated before filling, so a second fill by a later first
            // instance does not hit duplicate keys from the earlier one.
            rewards = new Dictionary<string, Sprite>();
            FillRewards();
            questImage = new Dictionary<string, Sprite>();
            FillQuests();
            instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != instance)
        {
            Destroy(gameObject);
        }


    }

    /// <summary>
    /// Maps fixed reward names to spriteRewards indices 0 to 5 in order; reordering the inspector
    /// list changes which icon each name shows.
    /// </summary>
    void FillRewards()
    {
        rewards.Add("Booster1", spriteRewards[0]);
        rewards.Add("Booster2", spriteRewards[1]);
        rewards.Add("Booster3", spriteRewards[2]);
        rewards.Add("Lives", spriteRewards[3]);
        rewards.Add("Potion", spriteRewards[4]);
        rewards.Add("InfinityLives", spriteRewards[5]);
    }

    /// <summary>
    /// Each key is added once. Dictionary.Add throws on a repeated key, so a new entry must not
    /// reuse a name that is already listed, including the enum names written out by ToString.
    /// </summary>
    void FillQuests()
    {
        questImage.Add("red", spriteBalls[0]);
        questImage.Add("green", spriteBalls[1]);
        questImage.Add("blue", spriteBalls[2]);
        questImage.Add("yellow", spriteBalls[3]);
        questImage.Add("purple", spriteBalls[4]);
        questImage.Add("orange", spriteBalls[5]);

        questImage.Add(WBallType.red_stop.ToString(), spriteBalls[6]);
        questImage.Add(WBallType.red_slow.ToString(), spriteBalls[7]);
        questImage.Add(WBallType.red_reverse.ToString(), spriteBalls[8]);
        questImage.Add(WBallType.red_plus5.ToString(), spriteBalls[9]);
        questImage.Add(WBallType.mine_ball.ToString(), spriteBalls[10]);
        questImage.Add(WBallType.skull_ball.ToString(), spriteBalls[11]);
        questImage.Add(WBallType.pearl_ball.ToString(), spriteBalls[12]);
        questImage.Add(WBallType.ball_dragonFly.ToString(), spriteBalls[13]);
        questImage.Add(WBallType.firechakra_ball.ToString(), spriteBalls[14]);
        questImage.Add(WBallType.megawokafire_ball.ToString(), spriteBalls[15]);
        questImage.Add(WBallType.colorBomb_ball.ToString(), spriteBalls[16]);

        questImage.Add(WBallType.fire_ball.ToString(), spriteBalls[17]);
        questImage.Add(WBallType.light_ball.ToString(), spriteBalls[18]);
        questImage.Add(WBallType.thunder_ball.ToString(), spriteBalls[19]);

        questImage.Add("desmond", spriteBalls[20]);
        questImage.Add("garden", spriteBalls[21]);
        questImage.Add("flower", spriteBalls[22]);
        questImage.Add("firefly_ball", spriteBalls[23]);
        questImage.Add("stand", spriteBalls[24]);
        questImage.Add("level", spriteBalls[25]);
        questImage.Add("any", spriteBalls[0]);
    } 

    /// <summary>
    /// Builds a fresh list each call. Players below 21 recorded level scores get three SPECIAL
    /// training quests first, followed by eight NORMAL ones. Titles such as "quest3" repeat and
    /// serve as placeholders until RandomizeQuest writes real ones.
    /// </summary>
    public List<Quest> GetQuestList()
    {
        WDebug.Log("QUESTS: SetQuestList");
        questVersion = 1;
        List<Quest>  questList = new List<Quest>();
        // The training quests are added only while the player has fewer level scores than this.
        // CheckIfCompletedQuests calls this method only when the count is above 20, so that path
        // never gets them.
        int trainingLevelCount = 21;


        if (WPlayer.GetLevelScores().Count < trainingLevelCount)
        {
            // The LEVELS training quest passes trainingLevelCount where the other quests pass 1,
            // and it uses SPECIAL so that RandomizeQuest leaves its values alone.
            questList.Add(new Quest(WLocalization.Get("quest_training1"), null, null, trainingLevelCount, 20, 100, RewardType.POTIONS, QuestType.LEVELS, DateTime.Now.AddSeconds(1), false, WBallType.any, WBallType.any, QuestCondition.SPECIAL));
            questList.Add(new Quest(WLocalization.Get("quest_training2"), null, null, 1, 0, 300, RewardType.POTIONS, QuestType.GARDEN, DateTime.Now.AddSeconds(2), false, WBallType.any, WBallType.any, QuestCondition.SPECIAL));
            questList.Add(new Quest(WLocalization.Get("quest_training3"), null, null, 20, 0, 100, RewardType.POTIONS, QuestType.DESTROYEDWITH, DateTime.Now.AddSeconds(3), false, WBallType.firechakra_ball, WBallType.any, QuestCondition.SPECIAL));
        }

        questList.Add(new Quest("quest3",null, null, 1, 0, 300, RewardType.POTIONS, QuestType.BALLS, DateTime.Now.AddSeconds(1), false, WBallType.any, WBallType.any, QuestCondition.NORMAL));
        questList.Add(new Quest("quest1",null, null, 1, 0, 200, RewardType.POTIONS, QuestType.DESMOND, DateTime.Now.AddSeconds(3), false, WBallType.any, WBallType.any, QuestCondition.NORMAL));
        questList.Add(new Quest("quest4",null,null,1, 0, 400, RewardType.POTIONS, QuestType.COMBOS, DateTime.Now.AddMinutes(300), false, WBallType.any, WBallType.any, QuestCondition.NORMAL));
        questList.Add(new Quest("quest1",null, null,1, 0, 100, RewardType.POTIONS, QuestType.BOOSTERS, DateTime.Now.AddMinutes(5), false, WBallType.any, WBallType.any, QuestCondition.NORMAL));
        questList.Add(new Quest("quest2",null, null,1, 0, 200, RewardType.POTIONS, QuestType.FLOWERS, DateTime.Now.AddMinutes(5), false, WBallType.any, WBallType.any, QuestCondition.NORMAL));
        questList.Add(new Quest("quest3",null, null,1, 0, 300, RewardType.POTIONS, QuestType.LEVELS, DateTime.Now.AddSeconds(1), false, WBallType.any, WBallType.any, QuestCondition.NORMAL));
        questList.Add(new Quest("quest1",null, null,1, 0, 100, RewardType.POTIONS, QuestType.GARDEN, DateTime.Now.AddSeconds(2), false, WBallType.any, WBallType.any, QuestCondition.NORMAL));
        questList.Add(new Quest("quest3",null, null,1, 0, 300, RewardType.POTIONS, QuestType.DESTROYEDWITH, DateTime.Now.AddSeconds(3), false,  WBallType.any, WBallType.any, QuestCondition.NORMAL));
        return questList;
    }

    /// <summary>
    /// Only logs. Reaching it through Instance is enough to find or create the component.
    /// </summary>
    public void InstantiateQuests()
    {
        WDebug.Log("Quests Instance created");
    }

    /// <summary>
    /// Takes the entry at WPlayer.quests[3] as the next quest, rerolls it, sets its start time 300
    /// minutes ahead and writes it back to slot 3. Only then does it reset or drop questToSwap. The
    /// list needs at least four entries. If questToSwap sat below index 3, its removal shifts the
    /// new quest down to index 2.
    /// </summary>
    public Quest SwapQuests(Quest questToSwap)

    {
        Quest quest = GetNextQuest();

        quest = RandomizeQuest(quest);
        quest.startTime = DateTime.Now.AddMinutes(300);
        WPlayer.quests[3] = quest;
        CycleQuest(questToSwap);
        return quest;
    }

    private bool IsQuestOK(Quest quest)
    {
        return true;
    }

    /// <summary>
    /// IsQuestOK returns true, so the first pass returns index 3. On a false result the entry would
    /// move to the end of the list and the next one would be tried, which loops forever if no entry
    /// passes.
    /// </summary>
    private Quest GetNextQuest()
    {
        while(true)
        {
            if (IsQuestOK(WPlayer.quests[3]))
            {
                return WPlayer.quests[3];
            }
            else
            {
                Quest questChange = WPlayer.quests[3];
                WPlayer.quests.Add(questChange);
                WPlayer.quests.RemoveAt(3);

            }
        }


    }

    /// <summary>
    /// A NORMAL quest, or any condition not listed, is reset and moved to the end of the list so it
    /// can come round again. A SPECIAL (training) quest is removed for good.
    /// </summary>
    private void CycleQuest(Quest questToSwap)
    {

        switch (questToSwap.condition)
        {
            case QuestCondition.NORMAL:
                {
                    Quest updatedQuest = ResetQuest(questToSwap);

                    
                    WPlayer.quests.Remove(questToSwap);
                    WPlayer.quests.Add(updatedQuest);

                }
                break;
            case QuestCondition.SPECIAL:
                {
                    WPlayer.quests.Remove(questToSwap);
                }
                break;
            default:
                {
                    Quest updatedQuest = ResetQuest(questToSwap);
                    
                    WPlayer.quests.Remove(questToSwap);
                    WPlayer.quests.Add(updatedQuest);
                    break;
                }
        }
    }

    /// <summary>
    /// Stores quest in the first slot whose entry equals it and stops there. If nothing matches,
    /// the list is left unchanged.
    /// </summary>
    public void UpdateQuest(Quest quest)
    {
        for (int i = 0; i < WPlayer.quests.Count; i++)
        {
            if (WPlayer.quests[i] == quest)
            {
                WPlayer.quests[i] = quest;
                break;
            }
        }
    }

    /// <summary>
    /// Clears only the progress and display fields and returns the same argument. Type, condition,
    /// balls, requiredCount and rewardAmount are kept for the next RandomizeQuest.
    /// </summary>
    private Quest ResetQuest(Quest quest)
    {
        quest.title = string.Empty;

        quest.isActive = false;

        quest.isCompleted = false;

        quest.completedCount = 0;

        quest.startTime = DateTime.MinValue;

        return quest;
    }

    public void UpdateQuestProgress()
    {

        
    }

    /// <summary>
    /// Rewrites the quest's target, reward, balls and title for its type and returns the same
    /// quest. Types without a branch here, such as STARS, come back unchanged.
    /// </summary>
    public Quest RandomizeQuest(Quest quest)
    {
        // SPECIAL quests keep the values they were built with.
        if (quest.condition == QuestCondition.SPECIAL)
        {
            return quest;
        }
        // Shifts the map part down by two, so the first two parts give zero or a negative base.
        // Every formula below adds this base to a random roll.
        int currentMapPart = WSceneMap.GetMapPart(WPlayer.GetLevelScores().Count) - 2;

        System.Random rndQuest = new System.Random();
        if (quest.questType == QuestType.BALLS)
        {
            int index = 0;
            quest.completedCount = 0;

            // There is a 70% chance of a plain color, drawn from indices 1 to 6 with Next's upper
            // bound excluded, for a reward of 200. Otherwise a special kind is drawn from index 7
            // to the end, for 100. Index 0 (any) is never drawn here.
            if (rndQuest.NextDouble() < 0.7f)
            {
                index = rndQuest.Next(1, 7);
                quest.rewardAmount = 200;
            }
            else
            {
                index = rndQuest.Next(7, possibleTypesForBallsQuest.Length);
                quest.rewardAmount = 100;
            }

            // Next(3, 8) gives 3 to 7. Example: base 1 and roll 4 give (1+4)*50 = 250 balls.
            int numberOfBalls = (currentMapPart + rndQuest.Next(3, 8))*50;
            
            quest.ballPrimary = possibleTypesForBallsQuest[index];

            // Power-ups replace the count with (base+1)*5, so base 1 gives 10. Other special balls
            // divide the count by ten, so 250 becomes 25.
            if (WBall.IsPowerup(quest.ballPrimary))
            {
                numberOfBalls = (currentMapPart+1)*5;
            }
            else if (WBall.IsSpecial(quest.ballPrimary))
            {

                numberOfBalls /= 10;
            }

            string ballDestroyStr = WLocalization.Get("quest_balls_destroy");
            
            string ballColor = quest.ballPrimary.ToString();
            String ballTypeStr = WLocalization.Get("color_" + ballColor) + " " + WLocalization.Get("quest_balls_marbles");
            switch (possibleTypesForBallsQuest[index])
            {
                case WBallType.ball_dragonFly:
                    ballDestroyStr = WLocalization.Get("quest_balls_release");
                    ballTypeStr = WLocalization.Get("quest_balls_dragonflies");
                    quest.rewardAmount = 300;
                    break;
                case WBallType.firefly_ball:
                    ballDestroyStr = WLocalization.Get("quest_balls_release");
                    ballTypeStr = WLocalization.Get("quest_balls_fireflies");
                    break;
                case WBallType.mine_ball:
                    ballDestroyStr = WLocalization.Get("quest_balls_hit");
                    ballTypeStr = WLocalization.Get("quest_balls_mines");
                    break;
                case WBallType.any:
                    ballTypeStr = WLocalization.Get("quest_balls_marbles");
                    // Doubles the count for an any-ball target.
                    numberOfBalls *= 2;
                    break;
                case WBallType.pearl_ball:
                    ballTypeStr = WLocalization.Get("quest_balls_pearl") + " " + WLocalization.Get("quest_balls_marbles");
                    break;
                case WBallType.skull_ball:
                    ballTypeStr = WLocalization.Get("quest_balls_skull") + " " + WLocalization.Get("quest_balls_marbles");
                    break;
            }
            if (WBall.IsPowerup(possibleTypesForBallsQuest[index]))
            {
                // Keeps the part of the enum name after the first underscore, so red_stop becomes
                // "stop". A name without an underscore is kept whole, because IndexOf returns -1
                // and -1+1 is 0.
                ballColor = quest.ballPrimary.ToString().Substring(quest.ballPrimary.ToString().IndexOf('_') + 1);
                ballDestroyStr = WLocalization.Get("quest_balls_use") + " " + ballColor + " " + WLocalization.Get("quest_balls_power_up");
                ballTypeStr = WLocalization.Get("quest_balls_times");
            }
                quest.requiredCount = numberOfBalls;
                quest.title = ballDestroyStr + " " + numberOfBalls + " " + ballTypeStr;
            
        }
        else if (quest.questType == QuestType.DESTROYEDWITH)
        {
            int index = 0;
            // Indices 0 to 6 are any or one of the six colors, counted as destroyed by a fire
            // chakra ball.
            index = rndQuest.Next(0, 7);
            quest.ballPrimary = WBallType.firechakra_ball;
            quest.ballSecondary = possibleTypesForBallsQuest[index];
            quest.rewardAmount = 200;
          

            int numberOfBalls = (currentMapPart + rndQuest.Next(4, 11))*5;

            if (quest.ballSecondary == WBallType.any)
            {
                 numberOfBalls *= 2;
                quest.rewardAmount = 100;
            }                
            
            quest.requiredCount = numberOfBalls;
            quest.completedCount = 0;
            string marbles = WLocalization.Get("quest_balls_marbles");
            if (quest.ballSecondary != WBallType.any)
            {
                // The secondary ball's enum name is used directly as the localization key.
                marbles = WLocalization.Get(quest.ballSecondary.ToString()) + " " + marbles;
            }

            quest.title = WLocalization.Get("quest_balls_destroy") + " " + numberOfBalls + " " + marbles + " " + WLocalization.Get("quest_balls_with_chakra");

        }
        else if (quest.questType == QuestType.LEVELS)
        {
            // The target level is drawn from one past the player's level count up to the current
            // part's entry in mapLevelParts, inclusive. Random.Next throws if that entry is below
            // the level count.
            int numberOfLevels = WGameSettings.mapLevelParts[WSceneMap.GetMapPart(WPlayer.GetLevelScores().Count)];
            int numberOfRNDLevels = rndQuest.Next(WPlayer.GetLevelScores().Count + 1, numberOfLevels+1);

            
            quest.requiredCount = numberOfRNDLevels;
            // Progress starts at the current level count because CheckIfCompletedQuests raises it
            // to the highest completed level index, not by adding to it.
            quest.completedCount = WPlayer.GetLevelScores().Count;
            quest.rewardAmount = 100;

            // A target that ends a chapter gets the boss title and a reward of 300 instead of 100.
            if(WPlayer.IsLeveleEndOFChapter(numberOfRNDLevels))
            {
                quest.title = WLocalization.Get("quest_level_beat_desmond");
                quest.rewardAmount = 300;
            }
            else
            {
                quest.title = WLocalization.Get("quest_level_beat_level") + " " + numberOfRNDLevels;
            }




        }
        else if (quest.questType == QuestType.FLOWERS)
        {

            // The roll is 1 or 2, so the count is always a multiple of 5. The reward works out to
            // roll*100. Example: base 2 and roll 2 give 20 flowers and 200.
            int flowersToCollect = (currentMapPart + rndQuest.Next(1, 3))*5;
            quest.rewardAmount = (flowersToCollect/5-currentMapPart) * 100;
            quest.requiredCount = flowersToCollect;
            quest.completedCount = 0;
            
            quest.title = WLocalization.Get("quest_flowers_collect") + " " + flowersToCollect + " " + WLocalization.Get("quest_flowers");
        }
        else if (quest.questType == QuestType.DESMOND)
        {
            int standsToDestroy = (currentMapPart + rndQuest.Next(2, 6))*2;
            quest.requiredCount = standsToDestroy;
            quest.completedCount = 0;
            // Integer division makes the reward (roll/2)*200: rolls 2 and 3 give 200, and rolls 4
            // and 5 give 400. Example: base 1 and roll 3 give 8 stands and 200.
            quest.rewardAmount = ((standsToDestroy / 2) - currentMapPart)/2 * 200;

            
            quest.title = WLocalization.Get("quest_balls_destroy") + " " + standsToDestroy + " " + WLocalization.Get("quest_desmond") + " " + WLocalization.Get("quest_desmond_stands");
        }
        else if (quest.questType == QuestType.COMBOS)
        {
            int index = rndQuest.Next(0, possibleComboTypes.Length);
            quest.ballPrimary = possibleComboTypes[index];

            // The roll adds 1 to 4 on top of twice the base. Unlike the other branches,
            // completedCount is not set here.
            int numberOfCombos = currentMapPart*2 + rndQuest.Next(1, 5);
            quest.requiredCount = numberOfCombos;

            string ballTypeStr = string.Empty;

            switch (quest.ballPrimary)
            {
                case WBallType.colorBomb_ball:
                    ballTypeStr = WLocalization.Get("quest_combos_color_bombs");
                    break;
                case WBallType.megawokafire_ball:
                    ballTypeStr = WLocalization.Get("quest_combos_fireballs");
                    break;
            }

            // Chakra combos triple the target and use a fill-the-chakra title. The other two combo
            // types use the names chosen in the switch above.
            if(quest.ballPrimary == WBallType.firechakra_ball)
            {
                numberOfCombos = numberOfCombos * 3;
                quest.requiredCount = numberOfCombos;
                quest.title = WLocalization.Get("quest_combos_fill_chakra") + " " + numberOfCombos + " " + WLocalization.Get("quest_balls_times");
            }
            else
            {
                quest.title = WLocalization.Get("quest_combos_create") + " " + numberOfCombos + " " + ballTypeStr;
            }
            quest.rewardAmount = 200;
        }
        else if (quest.questType == QuestType.GARDEN)
        {
           int gardenAreas = currentMapPart + rndQuest.Next(1, 3);
           // The roll is 1 or 2, so the reward is 300 or 500. Example: base 1 and roll 2 give 3
           // areas and 500.
           quest.rewardAmount = 100 + (gardenAreas-currentMapPart)*200;
           quest.requiredCount = gardenAreas;
           quest.completedCount = 0;
           quest.title = WLocalization.Get("quest_garden_upgrade") + " " + gardenAreas + " " + WLocalization.Get("quest_garden_areas");
        }
        else if(quest.questType == QuestType.BOOSTERS)
        {
            // Unlocks a prefix of possibleBoosterTypes: any and thunder first, fire from 28 level
            // scores, and light from 37.
            int boostersTypes = 2;

            if (WPlayer.GetLevelScores().Count >= 28)
                boostersTypes = 3;
            if (WPlayer.GetLevelScores().Count >= 37)
                boostersTypes = 4;

            int index = rndQuest.Next(0, boostersTypes);
            quest.ballPrimary = possibleBoosterTypes[index];
            // Next(1, 2) always returns 1, so the count is base/2 + 1. Example: base 3 gives 2
            // boosts and a reward of 600.
            int numberOfBoosts = currentMapPart/2 + rndQuest.Next(1, 2);
            quest.requiredCount = numberOfBoosts;

            string ballTypeStr = string.Empty;

            switch (quest.ballPrimary)
            {
                case WBallType.any:
                    ballTypeStr = WLocalization.Get("any");
                    break;
                case WBallType.fire_ball:
                    ballTypeStr = WLocalization.Get("shockwave");
                    break;
                case WBallType.thunder_ball:
                    ballTypeStr = WLocalization.Get("thunderbolt");
                    break;
                case WBallType.light_ball:
                    ballTypeStr = WLocalization.Get("superstorm");
                    break;
            }

            quest.title = WLocalization.Get("quest_balls_use") + " " + ballTypeStr + " " + WLocalization.Get("quest_booster") + " " + (numberOfBoosts == 1 ? WLocalization.Get("quest_booster_once") : numberOfBoosts+ " " + WLocalization.Get("quest_balls_times"));
            quest.rewardAmount = numberOfBoosts * 300 ;
        }
        return quest;
    }

    /// <summary>
    /// Completing a quest hands it straight to SwapQuests and returns the quest that replaces it.
    /// </summary>
    public Quest CompleteQuest (Quest quest)
    {
        return SwapQuests(quest);
    }

    /// <summary>
    /// Called with a level's stats, or with null when only level progress should count. Adds that
    /// level's numbers to each active quest and marks a quest completed once its progress reaches
    /// its target. A completed flag is never cleared here.
    /// </summary>
    public void CheckIfCompletedQuests (LevelStatsForQuest stats, bool levelCompleted)
    {
        if (stats != null)
        {
            // CleanUp runs on the stats before any counts are read from them.
            stats.CleanUp();
        }
        // The list is built on first use only past 20 level scores. Before that, the method
        // returns without tracking anything.
        if (WPlayer.quests == null)
        {
            if (WPlayer.GetLevelScores().Count > 20)
            {
                WPlayer.quests = GetQuestList();
            }
            else
            {
                return;
            }
        }
        for(int i = 0; i < WPlayer.quests.Count; i++)
        {
            Quest quest = WPlayer.quests[i];

            if (!quest.isActive)
                continue;
            // Without stats only level progress can be counted.
            if (stats == null && quest.questType != QuestType.LEVELS)
                continue;
            if (quest.questType == QuestType.BALLS)
            {
                int numberOfBalls = 0;
                if (quest.ballPrimary == WBallType.any)
	            {
                    // An any-ball quest counts every destroyed ball. Other quests ask stats for
                    // the count of their ball type.
                    quest.completedCount += stats.allDestroyedBalls.Count;	    
	            }
                else
                {
                    numberOfBalls = stats.GetNumberOf(quest.ballPrimary);
                    quest.completedCount += numberOfBalls;                
                }           
            }
            else if (quest.questType == QuestType.BOOSTERS)
            {
                int numberOfBoosts = 0;
                if (quest.ballPrimary == WBallType.any)
                {
                    // Starts at 1 to skip the any entry, so a quest for any booster adds up the
                    // thunder, fire and light uses.
                    for (int j = 1; j < possibleBoosterTypes.Length; j++)
                    {
                        numberOfBoosts += stats.GetNumberOf(possibleBoosterTypes[j]);
                    }
                   
                    quest.completedCount += numberOfBoosts;
                }
                else
                {
                    numberOfBoosts = stats.GetNumberOf(quest.ballPrimary);
                    quest.completedCount += numberOfBoosts; 
                }
            }
            else if (quest.questType == QuestType.DESTROYEDWITH)
            {
                int numberOfBalls = 0;
                // Counts only balls of the secondary type destroyed by the primary type.
                numberOfBalls = stats.GetNumberOf(quest.ballPrimary, quest.ballSecondary);
                quest.completedCount += numberOfBalls;
            }
            else if (quest.questType == QuestType.COMBOS)
            {
                int numberOfBalls = 0;
                numberOfBalls = stats.GetNumberOf(quest.ballPrimary);
                quest.completedCount += numberOfBalls;
            }
            else if (quest.questType == QuestType.LEVELS)
            {
                // Level progress is a high-water mark. Example: completedCount 24 and a completed
                // level with index 26 set it to 26, while replaying level 10 leaves it alone.
                if (levelCompleted)
                {
                    if (WMain.Instance.currentLevel.levelIndex > quest.completedCount)
                        quest.completedCount = WMain.Instance.currentLevel.levelIndex;
                }
            }
            else if (quest.questType == QuestType.FLOWERS)
            {
                // Flowers are counted even when the level was not completed. Desmond stands and
                // stars below count only on completion.
                quest.completedCount += stats.collectedFlowers;
            }
            else if (quest.questType == QuestType.DESMOND)
            {
                if (levelCompleted)
                {
                    quest.completedCount += stats.desmondStandsDestroyed;
                }
            }
            else if (quest.questType == QuestType.STARS)
            {
                if (levelCompleted)
                {
                    quest.completedCount += stats.newStarsCount;
                }
            }
            // This check runs for every active quest processed, including types that have no
            // branch above, such as GARDEN.
            if (quest.requiredCount <= quest.completedCount)
            {
                quest.isCompleted = true;
            }
        }
        return;
        
    }

    /// <summary>
    /// Garden progress comes from this call rather than from level stats. Each call adds one to
    /// every active GARDEN quest and rechecks completion on all active quests.
    /// </summary>
    public void AddUpgradedGardenArea()
    {
         if (WPlayer.quests != null)
        {
            for(int i = 0; i < WPlayer.quests.Count; i++)
            {
                Quest quest = WPlayer.quests[i];

                if (!quest.isActive)
                    continue;

                if (quest.questType == QuestType.GARDEN)
                    quest.completedCount += 1;
                if (quest.requiredCount <= quest.completedCount)
                {
                    quest.isCompleted = true;
                }
            }
        }
    }

    /// <summary>
    /// Pays rewardAmount in the currency of the quest's reward type; the gold and lives calls also
    /// pass a source label. It returns true for every type.
    /// </summary>
    private bool CollectReward(Quest quest)
    {
        bool collected = true;
        
        switch (quest.rewardType)
        {
            case RewardType.POTIONS:
                 {
                     WPlayer.AddPlayerPotions(quest.rewardAmount);
                     break;
                 }
            case RewardType.GOLD:
                 {
                     WPlayer.AddPlayerGold(quest.rewardAmount, "quests", null);
                     break;
                 }
            case RewardType.LIVES:
                 {
                     WPlayer.AddPlayerLives(quest.rewardAmount, "quest");
                     break;
                 }
         }          
        return collected;
    }

    public void NewQuestVersion(List<Quest> newQuests)
    {
    }

    #region Singleton

    private static WQuests instance;

    private static object _lock = new object();

    /// <summary>
    /// Returns null once the registered instance has been destroyed. Otherwise it returns the
    /// cached instance, or finds one in the scene, or creates a new GameObject holding the
    /// component.
    /// </summary>
    public static WQuests Instance
    {
        get
        {
            if (applicationIsQuitting)
            {
                return null;
            }

             // The lock makes only one thread do the find-or-create step at a time.
             lock (_lock)
            {
                if (instance == null)
                {
                    instance = (WQuests)FindObjectOfType(typeof(WQuests));
                    
                    if (instance == null)
                    {
                        // AddComponent runs Awake at once. Awake sees instance still null, fills
                        // the dictionaries and registers the component before this assignment.
                        GameObject singleton = new GameObject();
                        instance = singleton.AddComponent<WQuests>();
                        singleton.name = "(singleton) "+ typeof(WQuests).ToString();
                    }

                    // Keeps the component's GameObject across scene loads, both for a component
                    // found in the scene and for a newly created one.
                    DontDestroyOnLoad(instance);
                }
                return instance;
            }
        }
    }

    #endregion

    /// <summary>
    /// Static and never reset in this class, so once set, Instance returns null from then on.
    /// </summary>
    private static bool applicationIsQuitting = false;


    public void OnDestroy()
    {
        
        // Duplicates that Awake destroys are not the registered instance, so they leave the flag
        // unset. Only the destruction of the registered instance, such as at shutdown, sets it.
        if (instance == this)
        {
            applicationIsQuitting = true;
        }
    }
    
}
