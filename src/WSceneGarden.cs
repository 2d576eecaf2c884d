/*
 * Controls the garden scene. On Awake it registers a singleton, maps named upgrade levels to scene
 * objects, wires the gold and back buttons, and works out reward-pin progress from the player's
 * total upgrades. It then runs first-visit or first-reward tutorials and initializes each garden
 * element; every frame it refreshes the gold and potion counters. After an upgrade,
 * UpgradePinFlyover flies a pin into the next reward slot, restores the buttons and calls
 * CheckForGardenChestReward. When a reward row fills, that method plays a chest animation and then
 * opens a reward popup chosen by the total upgrade count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class WSceneGarden : MonoBehaviour
{
    /// <summary>
    /// Keys look like "rock_lvl2_1". The dictionary is rebuilt on every Awake.
    /// </summary>
    public static Dictionary<string, GameObject> upgrades;
    public List<GameObject> upgradeObjects;
    public Text gold;
    public Text dust;
    public WGardenSceneZoom gardenZoom;
    public Button buyGold;
    public Button back;
    public GameObject[] rewardPins;
    public static int quickUpgradeUnlockLevel = 2;
    /// <summary>
    /// Number of pins already filled in the current reward row.
    /// </summary>
    public int upgradesCount;
    private int rewardsRootScale = 85;
    public GameObject upgradeFX;
    public static GameObject upgrdFX;
    public List<WGardenElement> gardenElements;
    public GameObject rewardPinFly;
    public static GameObject rwrdPin;
    public static Vector3 hudPin2;

    private static WSceneGarden _instance;
    /// <summary>
    /// Falls back to a scene search when Awake has not yet set the instance.
    /// </summary>
    public static WSceneGarden Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<WSceneGarden>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (this != _instance)
        {
            Destroy(this.gameObject);
        }

        upgrades = new Dictionary<string, GameObject>();
        FillDictionary();
        // Copied to statics so they are reachable without the instance.
        upgrdFX = upgradeFX;
        rwrdPin = rewardPinFly;
        // Requires at least two reward pins.
        hudPin2 = rewardPins[1].transform.position;

        // Any element in progress marks the whole garden as in progress. Otherwise gardenState
        // keeps its previous value.
        if (IsUpgrading())
        {
            gardenState = WGarden.State.INPROGRESS;
        }
        SetButtons();
        SetRewards();

        if (!alreadyBeenHere)
        {
            alreadyBeenHere = true;
        }

        // The first-visit dialogue runs once, then the flag is cleared.
        if (isFirstEnter)
        {
            PlayFirstTimeInGardenAnimation();
            isFirstEnter = false;
        }

        // This flag is not cleared here, so the potions and the tutorial repeat on every Awake
        // while it stays set.
        if (isFirstStarsCollected)
        {
            WPlayer.AddPlayerPotions();
            DoFirstGardenRewardTutorial();
        }

        SetElements();
    }

    void Update()
    {
        // Refreshed every frame so changes made elsewhere appear immediately.
        gold.text = WPlayer.GetPlayerGold().ToString();
        dust.text = WPlayer.GetPlayerPotions().ToString();
    }

    public void UpdateHUD()
    {
        dust.text = WPlayer.GetPlayerPotions().ToString();
    }

    void Start()
    {

        UpdateHUD();
    }

    void SetElements()
    {
        foreach (WGardenElement el in gardenElements)
        {
            el.StartInit();
        }
    }

    public void AfterUpgrade()
    {
        // Unlocks whatever the garden reports as next, then refreshes every element. An empty list
        // only refreshes.
        List<string> elements = WGarden.GetNextUpgradeElements();
        if (elements.Count != 0)
        {
            foreach (string el in elements)
            {
                WPlayer.garden.gardenElements[el].state = WGarden.State.UNLOCKED;
            }
        }

        SetStates();
    }

    public void SetStates()
    {
        foreach (WGardenElement el in gardenElements)
        {
            el.SetState();
        }
        UpdateHUD();
    }

    public void CheckForGardenChestReward()
    {
        // SetPins(1) runs before the count is recomputed, so it uses the old count. For example,
        // with 3 needed and level 2→3, it shows pins 0–2; the new count is then 0, which triggers
        // the chest.
        upgradesLevel += 1;
        SetPins(1);
        upgradesCount = (upgradesLevel % upgradesNeeded);
        if (upgradesCount == 0)
        {
            //reward animation
            HUDanimator.Play("HUDChest", 1);
            // The reward popup waits for the chest clip's length so it follows the animation.
            Invoke("GiveReward", WTextureResources.AnimationClipLength(HUDanimator, "HUDChest"));
        }
    }

    /// <summary>
    /// upgradesLevel counts upgrades since the previous reward threshold. upgradesNeeded is the
    /// current row's size.
    /// </summary>
    int upgradesLevel, upgradesNeeded;
    public void SetRewards()
    {
        int upgradeBefor = 0;
        // Finds the first threshold above the total. For example, thresholds [4,10], sizes [2,3]
        // and total 6 give before 4, needed 3, level 2 and count 2. A total past every threshold
        // leaves the previous values.
        for (int i = 0; i < WGameSettings.gardenRewardLevels.Count; i++)
        {
            if (WPlayer.garden.totalUpgrades < WGameSettings.gardenRewardLevels[i])
            {
                if (i > 0)
                {
                    upgradeBefor = WGameSettings.gardenRewardLevels[i - 1];
                }
                upgradesNeeded = WGameSettings.gardenUpgradesForReward[i];
                upgradesLevel = WPlayer.garden.totalUpgrades - upgradeBefor;
                upgradesCount = (upgradesLevel % upgradesNeeded);
                break;
            }
        }

        //resize by upgrades needed
        switch (upgradesNeeded)
        {
            // Row width grows 88 units per pin. Sizes other than 3–5 keep the current width.
            case 3:
                rewardRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(283, rewardRoot.GetComponent<RectTransform>().sizeDelta.y);
                break;
            case 4:
                rewardRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(371, rewardRoot.GetComponent<RectTransform>().sizeDelta.y);
                break;
            case 5:
                rewardRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(459, rewardRoot.GetComponent<RectTransform>().sizeDelta.y);
                break;
        }

        SetPins();
    }

    void SetPins(int active = 0)
    {
        // Only activates pins and never hides them. UnsetRewards clears them all.
        for (int i = 0; i < upgradesCount + active; i++)
        {
            rewardPins[i].SetActive(true);
        }
    }

    public void UnsetRewards()
    {
        for (int i = 0; i < rewardPins.Length; i++)
        {
            rewardPins[i].SetActive(false);
        }
    }

    void GiveReward()
    {
        List<string> rewardIds = new List<string>();
        List<int> rewardQunAmounts = new List<int>();
        // The reward depends on the exact total. Totals not listed open the popup with empty
        // lists.
        switch (WPlayer.garden.totalUpgrades)
        {
            case 2:
                rewardIds.Add("InfinityLives");
                rewardQunAmounts.Add(30);
                break;
            case 4:
                rewardIds.Add("Potion");
                rewardQunAmounts.Add(1000);
                break;
            case 7:
                rewardIds.Add("Booster1");
                rewardQunAmounts.Add(1);
                break;
            case 10:
                rewardIds.Add("InfinityLives");
                rewardQunAmounts.Add(15);
                break;
            case 13:
                rewardIds.Add("Booster1");
                rewardQunAmounts.Add(1);
                break;
            case 16:
                rewardIds.Add("Booster2");
                rewardQunAmounts.Add(1);
                break;
            case 19:
                rewardIds.Add("InfinityLives");
                rewardQunAmounts.Add(30);
                break;
            case 22:
                rewardIds.Add("Booster1");
                rewardQunAmounts.Add(1);
                break;
            case 25:
                rewardIds.Add("Booster2");
                rewardQunAmounts.Add(1);
                break;
            case 28:
                rewardIds.Add("Booster3");
                rewardQunAmounts.Add(1);
                break;
        }

        // Ids and amounts are passed as parallel lists, matched by index.
        WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupGardenReward, new System.Object[] { rewardIds, rewardQunAmounts });
    }

    bool IsUpgrading()
    {
        foreach (KeyValuePair<string, GardenElement> gardenElement in WPlayer.garden.gardenElements)
        {
            if (gardenElement.Value.state == WGarden.State.INPROGRESS)
            {
                return true;
            };
        }
        return false;
    }

    void FillDictionary()
    {
        AddToUpgrades("portal", 0);
        AddToUpgrades("rock", 1);
        AddToUpgrades("baloon", 2);
        AddToUpgrades("mushroom", 3);
        AddToUpgrades("tree", 4);
        AddToUpgrades("path", 5);
        AddToUpgrades("lamp", 6);
        AddToUpgrades("fountain", 7);
        AddToUpgrades("flower", 8);
        AddToUpgrades("house", 9);
    }

    void AddToUpgrades(string upgradeName, int index)
    {
        // Each element owns a block of 21 list slots, and only the first 7 are mapped. For
        // example, "tree" (index 4) uses slots 84–90, and "house" needs the list to hold at least
        // 196 entries.
        upgrades.Add(upgradeName + "_lvl0", upgradeObjects[index * 21]);
        upgrades.Add(upgradeName + "_lvl1_1", upgradeObjects[index * 21 + 1]);
        upgrades.Add(upgradeName + "_lvl1_2", upgradeObjects[index * 21 + 2]);
        upgrades.Add(upgradeName + "_lvl2_1", upgradeObjects[index * 21 + 3]);
        upgrades.Add(upgradeName + "_lvl2_2", upgradeObjects[index * 21 + 4]);
        upgrades.Add(upgradeName + "_lvl3_1", upgradeObjects[index * 21 + 5]);
        upgrades.Add(upgradeName + "_lvl3_2", upgradeObjects[index * 21 + 6]);
    }

    void SetButtons()
    {

        UnityAction buyGoldAction = delegate
        {
            // The popup gets this scene's name.
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupBuyGold, new System.Object[] { "SceneGarden" });
        };

        buyGold.onClick.AddListener(buyGoldAction);

        UnityAction backAction = delegate
        {
            WSceneLoading.LoadScene("SceneMap", null);
        };

        back.onClick.AddListener(backAction);
    }

    public IEnumerator UpgradePinFlyover()
    {
        // The pin flies from flyingPinStartPosition to the slot at upgradesCount, the first empty
        // one, over one second.
        GameObject pin = GameObject.Instantiate(rewardPinFly);

        pin.transform.position = flyingPinStartPosition;

        //lerp to target position
        float elapsedTime = 0;
        float time = 1f;
        while (elapsedTime < time)
        {
            // The target is re-read each frame, so a moving slot is tracked.
            pin.transform.position = Vector3.Lerp(flyingPinStartPosition, rewardPins[upgradesCount].transform.position, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        //upgrade done
        Destroy(pin);
        // Undoes the lockout set by the tutorial methods below.
        back.gameObject.SetActive(true);
        backDisabled = false;
        WSceneGarden.Instance.buyGold.interactable = true;

        // Counting happens after the flight, so the pin lands before it is shown as filled.
        CheckForGardenChestReward();

        // Ends the portal tutorial with the second garden dialogue and this portrait and name.
        if (WDialogueManager.Instance.isGardenTutorialActive)
        {
            WDialogueManager.Instance.StartDialogue(2, WDialogueManager.DialogueType.GardenDialogue);
            WDialogueManager.Instance.character1.transform.GetChild(2).GetComponent<Image>().sprite = WDialogueManager.Instance.getSprite("Viola");
            WDialogueManager.Instance.character1NameText.text = "Viola";
            WDialogueManager.Instance.isGardenTutorialActive = false;
        }
    }

    public void PlayFirstTimeInGardenAnimation()
    {
        WDialogueManager.Instance.animationTempRoot.gameObject.SetActive(false);

        WDialogueManager.Instance.StartDialogue(1, WDialogueManager.DialogueType.GardenDialogue);
    }

    public static bool backDisabled;
    /// <summary>
    /// Locks the back and buy-gold buttons until UpgradePinFlyover restores them.
    /// </summary>
    public void DoPortalTutorial()
    {
        WDialogueManager.Instance.isGardenTutorialActive = true;
        tutorialObject.GetComponent<WGardenTutorial>().elementIndex = 0;
        tutorialObject.SetActive(true);
        back.gameObject.SetActive(false);
        backDisabled = true;
        buyGold.interactable = false;
    }
    public GameObject tutorialObject;

    public static bool isFirstEnter = false;
    public static bool isFirstStarsCollected = false;
    public GameObject tutorialObject2;
    public GameObject tutorialObject3;
    public Animator HUDanimator;
    /// <summary>
    /// Hides the blocker popup, points the tutorial at garden element 7 and scrolls the view to it.
    /// It also applies the same button lockout.
    /// </summary>
    public void DoFirstGardenRewardTutorial()
    {
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupBlocker);
        int index = 7;
        tutorialObject2.GetComponent<WGardenTutorial>().elementIndex = index;
        tutorialObject2.SetActive(true);
        back.gameObject.SetActive(false);
        backDisabled = true;
        buyGold.interactable = false;
        StartCoroutine(gardenElements[index].CenterViewToElement());
    }

    public bool isTutorialActive;
    public GameObject rewardRoot;

    public static WGarden.State gardenState;
    /// <summary>
    /// Start point for UpgradePinFlyover. This class only reads it.
    /// </summary>
    public static Vector3 flyingPinStartPosition;

    public static bool alreadyBeenHere;
}
