/*
 * Central store of game tuning values and lookup tables: scene names, social-feature keys, prices,
 * timers in seconds, ball speeds, scripted per-level ball sequences, tutorial assignments and
 * notification schedules. Every member is a const or a static field that other classes read
 * directly, such as WSingletoneNotifications for the notification arrays and WUtil for
 * aspectRatioMin. A few static fields, like livesNotificationTime and gardenUpgradeNotification,
 * are mutable shared state that CreateAllNotifications reads when it builds notifications.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class WGameSettings
{
	public readonly static string[] fbFakeFriendsNames = new string[]	{	"Donald",
																			"Rick",
																			"Mona",
																			"Jade",
																			"Anna",
																			"Mason"};
	public const float lengthOfOneStepInPath = 0.001f;
	public const string logFBOverrideData = "FBOverrideData";
	public const string scenePlay = "ScenePlay";
	public const string sceneMap = "SceneMap";
	public const string sceneGame = "SceneGame";
	public const string sceneGarden = "SceneGarden";
	public const string fbSendLifeText = "good_luck";
	public const string fbAskForLifeText = "out_of_lives";
	public const string fbAskForKeyText = "key_request_desc";
	public const string fbSendKeyText = "good_luck_key";
	public const string logFBKeySent = "FBKeySent";
	public const string fbObjectLifeId = "YOUR_FB_LIFE_OBJECT_ID";
	public const string fbObjectKeyId = "YOUR_FB_KEY_OBJECT_ID";
	public const string fbGameTitle = "Cylevex Cylevex";
	public const string logFBLifeSent = "FBLifeSent";
	public const string fbPayBaseUrlProduct = "https://payments.example/facebookPayment/";
	public const string fbShareLink = "https://fb.me/YOUR_APP_LINK_ID";
	public const string noInternetTitle = "internet_issue";
	public const string logFBShare = "FBShare";
	public const string fbShareImageLink = "https://cdn.example/share_image.jpg";
	public const string noInternetText = "no_internet_connection";
	public const string ComeAndPlay = "Come and play Cylevex Cylevex with me!";
	public const string logFBDataUpdated = "FBDataUpdated";
	public const string sendLives = "LivesFromFriends";
	public const string askForLives = "AsksFromFriends";
	public const int goldAddFirstFBConnect = 20;
	public const int fbSecondsFriendBanned = 60;
	/// <summary>
	/// 30 * 60 = 1800 seconds, the same span as adLifeTime, adRewindTime and
	/// WUtil.SECONDS_IN_30MIN, while newQuestTime is 5 * 60 = 300 seconds.
	/// </summary>
	public const int newLifeTime = 30 * 60;
	public const int newQuestTime = 5 * 60;
	public const int adLifeTime = 1800;
	public const int adRewindTime = 1800;
	/// <summary>
	/// Seconds until the lives notification. CreateAllNotifications truncates it to int and
	/// schedules notification id 1 only when it is non-zero, so 0 means no lives notification.
	/// </summary>
	public static double livesNotificationTime;
	/// <summary>
	/// Absolute local time for the garden notification (id 6). It is scheduled only while this time
	/// lies in the future, so the default DateTime value, which is in the past, schedules nothing.
	/// </summary>
	public static DateTime gardenUpgradeNotification;
	
	/// <summary>
	/// Last level number of each map part, after a leading 0: part N holds the levels after entry
	/// N-1 up to entry N.
	/// </summary>
	public readonly static List<int> mapLevelParts = new List<int>(){0,10,25,40,60,80,100,120,140,160,180,200,220,240};
	public readonly static List<float> mapSegmentsWidth = new List<float>(){1691f,1691f,1691f};
	public const string mapResourcePathBkg = "MapParts/Bkg/MapBkg";
	public const string mapResourcePathAddons = "MapParts/Addons/MapAddons";
	
	public const float timeOfIncreasingScoreInHud = 0.5f;
	public const float RewindTimeInTimedLevel = 30f;

	public const int numberOfChapters = 5;
	public static List<string> chapterNames = new List<string>(){
		"Enchanted Woods", 
		"The Forest of Neverending Night",
		"The Valley of the Enchanted Lillies",
		"The Shaman Marshes",
		"Abandoned Village",
		"The Secret Cellar",
		"The Alchemy Lab",
		"The Poppy Field",
		"The Realm of Sea Ferries",
		"Loch Somni",
		"The Nightmare Cave",
		"Blue Crow Peaks",
		"The Holy Fox Temple"};

	/// <summary>
	/// Rewind costs the same on hard levels as on normal ones: 9 at full price and 6 discounted.
	/// </summary>
	public const int rewindPrice = 9;
	public const int rewindPriceHardLevel = 9;
	public const int rewindDiscountPrice = 6;
	public const int rewindDiscountPriceHardLevel = 6;
	public const int livesPrice = 12;
	public const int booster1Price = 49;
	public const int booster2Price = 25;
	public const int booster3Price = 25;
	public const float radiusOfFireBallPowerUp = 2.5f;
	public const float radiusOfBombBallPowerUp = 2.5f;
	public const int pointsForOneBall = 50;
	public const float percentageForStartingSpeedUp = 15f;
	public const float percentageForEndingSpeedUp = 15f;
	public const float ThunderAngle = 10f;
	public const float LightningWidth = 4f;
	public const float StopTimeBooster1 = 1.5f;
	public const float StopTimeBooster2 = 1f;
	public const float PowerUpPlus5Time = 5f;

	/// <summary>
	/// Maps a level to a list of ball-type sequences, and each level present here has exactly one
	/// sequence. Level 6 appears here but not in predefinedFirstShooterBalls, so each table needs
	/// its own key check before indexing to avoid KeyNotFoundException.
	/// </summary>
	public static Dictionary<int /*level*/, List<List<WBallType>> /*shooters*/> predefinedFirstEnteringBalls 
		= new Dictionary<int, List<List<WBallType>>>()	{
														{1, new List<List<WBallType>>(){new List<WBallType>(){WBallType.red,WBallType.red,WBallType.red,WBallType.red,WBallType.red,WBallType.ball_dragonFly}}},
														{2, new List<List<WBallType>>(){new List<WBallType>(){WBallType.red,WBallType.yellow,WBallType.yellow,WBallType.red,WBallType.yellow,WBallType.red,WBallType.yellow,WBallType.yellow,WBallType.yellow,WBallType.red,WBallType.red,WBallType.yellow,WBallType.red,WBallType.red,WBallType.red,WBallType.red,WBallType.yellow,WBallType.red,WBallType.yellow,WBallType.yellow,WBallType.yellow,WBallType.yellow,WBallType.red,WBallType.red,WBallType.yellow,WBallType.red,WBallType.red,WBallType.yellow,WBallType.red,WBallType.red,WBallType.red,WBallType.yellow,WBallType.red,WBallType.yellow,WBallType.yellow}}},
														{6, new List<List<WBallType>>(){new List<WBallType>(){WBallType.green,WBallType.blue,WBallType.firefly_ball,WBallType.firefly_ball,WBallType.firefly_ball}}},
														{31, new List<List<WBallType>>(){new List<WBallType>(){WBallType.blue,WBallType.blue,WBallType.yellow,WBallType.yellow,WBallType.red,WBallType.green,WBallType.green,WBallType.red,WBallType.red,WBallType.yellow,WBallType.yellow,WBallType.blue}}},
														{34, new List<List<WBallType>>(){new List<WBallType>(){WBallType.orange,WBallType.red,WBallType.red,WBallType.orange,WBallType.yellow,WBallType.red,WBallType.red,WBallType.yellow,WBallType.yellow,WBallType.orange,WBallType.orange,WBallType.red,WBallType.orange,WBallType.orange}}}
														};
	/// <summary>
	/// Maps a level to the ball types loaded into the shooter first, and covers levels 1, 2, 31 and
	/// 34 only.
	/// </summary>
	public static Dictionary<int /*level*/, List<WBallType> /*shooter*/> predefinedFirstShooterBalls 
		= new Dictionary<int, List<WBallType>>(){
							{1, new List<WBallType>(){WBallType.red}},
							{2, new List<WBallType>(){WBallType.green,WBallType.red,WBallType.yellow}},
							{31, new List<WBallType>(){WBallType.green,WBallType.green}},
							{34, new List<WBallType>(){WBallType.red,WBallType.red}}
		};
	/// <summary>
	/// Keys are gap values written as strings, so a lookup must use the exact text, e.g. "1.5" and
	/// not "1.50". Sizes fall as the key rises: by 1800 from "1.5" to "2", by 1200 per step from
	/// "2" to "8", then by 900 and by 20.
	/// </summary>
	public readonly static Dictionary<string,int> gapValuesAndSize = new Dictionary<string,int>(){ {"1.5", 10020}, {"2", 8220}, {"3", 7020}, {"4", 5820}, {"5", 4620}, {"6", 3420}, {"7", 2220}, {"8", 1020}, {"9", 120}, {"10", 100} };

	//debug settings
	public const bool isExceptionOn = true;

	//speeds default settings
	public const int ForwardSpeedDefault = 30;
	/// <summary>
	/// Backward, rewind, the two backward-after defaults and the combo minimum are the only
	/// negative speeds; forward, slow, start, end and the step sizes are positive.
	/// </summary>
	public const int BackwardSpeedDefault = -30;
	public const int SlowSpeedDefault = 15;
	public const int RewindSpeedDefault = -160;
	public const int BackwardAfterInsertSpeedDefault = -150;
	public const int BackwardAfterNoComboSpeedDefault = -60;
	public const int StartGameSpeedDefault = 500;
	public const int EndGameSpeedDefault = 375;
	public const int InsertBallIncreaseSpeedDefault = 20;
	public const int NoComboIncreaseDefault = 20;
	public const int ComboBackwardDecreaseSpeedDefault = 20;
	public const int ComboBackwardMinSpeedDefault = -275;
	public const float TimeToWaitAfterNoCombo = 0f;
	public const int speedOfFlyingFireFly = 50;
	public const int speedOfFlyingDesmong = 5;

	/// <summary>
	/// Maps a level number to the tutorial keys shown on it, in list order, and levels 6, 19, 28
	/// and 37 show two steps. Every key here also appears in tutorials.
	/// </summary>
	public readonly static Dictionary<int, List<string>> tutorialLevels = new Dictionary<int, List<string>>(){
		{1, new List<string>(){"tutorial_aim"}},
		{2, new List<string>(){"tutorial_switch"}},
		{3, new List<string>(){"tutorial_powerup"}},
		{4, new List<string>(){"tutorial_mines"}},
		{5, new List<string>(){"tutorial_dragonfly"}},
		{6, new List<string>(){"tutorial_chakra1", "tutorial_chakra2"}},
		{8, new List<string>(){"tutorial_firefly"}},
		{10, new List<string>(){"tutorial_gap"}},
		{11, new List<string>(){"tutorial_timed"}},
		{13, new List<string>(){"tutorial_pearl"}},
		{17, new List<string>(){"tutorial_skull"}},
		{19, new List<string>(){"tutorial_thunderbolt1", "tutorial_thunderbolt2"}},
		{28, new List<string>(){"tutorial_shockwave1", "tutorial_shockwave2"}},
		{31, new List<string>(){"tutorial_colorbomb"}},
		{34, new List<string>(){"tutorial_fireball"}},
		{37, new List<string>(){"tutorial_superstorm1", "tutorial_superstorm2"}},
		{51, new List<string>(){"tutorial_frozen"}},
		{61, new List<string>(){"tutorial_snowball"}}
	};
	
	/// <summary>
	/// Gives each tutorial key a distinct index from 0 to 21. The indices follow level order only
	/// in part: tutorial_gap on level 10 is 13, while tutorial_timed on level 11 is 8. A new
	/// tutorial therefore needs a fresh index here.
	/// </summary>
	public readonly static Dictionary<string, int> tutorials = new Dictionary<string, int>{
		{"tutorial_aim", 0},
		{"tutorial_switch", 1},
		{"tutorial_powerup", 2},
		{"tutorial_mines", 3},
		{"tutorial_dragonfly", 4},
		{"tutorial_chakra1", 5},
		{"tutorial_chakra2", 6},
		{"tutorial_firefly", 7},
		{"tutorial_timed", 8},
		{"tutorial_pearl", 9},
		{"tutorial_skull", 10},
		{"tutorial_thunderbolt1", 11},
		{"tutorial_thunderbolt2", 12},
		{"tutorial_gap", 13},
		{"tutorial_shockwave1", 14},
		{"tutorial_superstorm1", 15},
		{"tutorial_superstorm2", 16},
		{"tutorial_shockwave2", 17},
		{"tutorial_colorbomb", 18},
		{"tutorial_fireball", 19},
		{"tutorial_frozen", 20},
		{"tutorial_snowball", 21}
	};
	
	/// <summary>
	/// Each unlock level also has a two-step tutorial in tutorialLevels: 37 for superstorm, 19 for
	/// thunderbolt and 28 for shockwave.
	/// </summary>
	public const int booster1UnlockLevel = 37;
	public const int booster2UnlockLevel = 19;
	public const int booster3UnlockLevel = 28;
	
	/// <summary>
	/// notificationTitles, notificationDecription and notificationTimeLife are parallel arrays of
	/// seven entries, and entry i of each describes the same notification. CreateAllNotifications
	/// reads entries 0, 1, 2, 4 and 5 and gives them ids 1, 2, 3, 5 and 6.
	/// </summary>
	public readonly static string[] notificationTitles = new string[]{  "Viola's quest",
														"Viola's quest",
														"Viola's quest",
														"Viola's quest",
														"Viola's quest",
														"Viola's quest",
														"Viola's quest"};

	public readonly static string[] notificationDecription = new string[]{  "notification_1",
																			"notification_2",
																			"notification_3",
																			"notification_4",
																			"notification_5",
																			"notification_6",
																			"notification_7"};

	/// <summary>
	/// Values are in seconds, and CreateAllNotifications reads only entries 1 and 2: 1430 * 60 =
	/// 85,800 s, just under one day, and 7200 * 60 = 432,000 s, five days. The other scheduled
	/// notifications take their delays from livesNotificationTime, quest start times or
	/// gardenUpgradeNotification.
	/// </summary>
	public readonly static int[] notificationTimeLife = new int[]{  0 * 60,//notification_1
																   1430 * 60,//notification_2
																   7200 * 60,//notification_3
																   0,//notification_4
																   0,//notification_5
																   720 * 60,//notification_6
																   120 * 60};//notification_7
	public static Vector3 positionOfDeadBalls = new Vector3(1000, 1000, 1000);
	
	/// <summary>
	/// These are static but not const, so the durations can be changed while the game runs.
	/// </summary>
	public static float powerUpReverse = 6;
	public static float powerUpSlow = 6;
	public static float powerUpStop = 6;
	public const int defaultFlowerPoints = 500;
	public readonly static float[] defaultFlowerTime = {2f, 6f}; 
	
	public const int amountOfStarsForReward = 15;
	/// <summary>
	/// new int() evaluates to 0.
	/// </summary>
	public static int addedPotions = new int();
	public static List<int> potionToAdd = new List<int>(){1000, 2000, 5000, 10000};
	public static List<int> gardenUpgradesForReward = new List<int>(){2, 3, 4, 5};
	public static List<int> gardenRewardLevels = new List<int>() { 4, 30, 100, 200 };
	public static List<int> specialPinLevels = new List<int>() {6, 43};

	/// <summary>
	/// WUtil.IsTablet compares the long-to-short screen side ratio against this value. 2048x1536
	/// gives 1.333, which is below 1.34, so it counts as a tablet, while 1920x1080 gives 1.78 and
	/// does not.
	/// </summary>
	public const float aspectRatioMin = 1.34f;
	public const float aspectRatioCamera = 4.6f;

}
