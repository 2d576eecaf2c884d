/*
 * Drives one garden element's on-screen panel and its upgrade cycle, using the GardenElement
 * record that WPlayer.garden holds under elementName. StartInit must run first: it picks the next
 * upgrade by the element's level, wires the buttons, spawns the model for the current option and
 * sets which panel shows. An upgrade then runs StartUpgrade (spend potions, set an end time, start
 * Timer), CompleteUpgrade (from Timer or a gold quick upgrade) and FinishUpgrade (raise the level,
 * play effects, respawn the model). The static WSceneGarden.gardenState is shared by all elements,
 * and while one runs INPROGRESS, SetState hides the others. Save persists potions and garden after
 * each step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;




public class WGardenElement : MonoBehaviour
{

	/// <summary>
	/// Re-read from the player's dictionary in StartInit and UpdateGardenElement, so it reflects
	/// the stored record after each level change.
	/// </summary>
	public GardenElement gardenElement;
	/// <summary>
	/// Key into WPlayer.garden.gardenElements and also the localization key for the element's
	/// title.
	/// </summary>
	public string elementName;

	/// <summary>
	/// upgrades[level] while upgrades remain, otherwise null; every null check below covers the
	/// element having no upgrades left.
	/// </summary>
	private UpgradeElement nextUpgrade;

	public Button upgrade;
    public Button finishRoot;
	public Button timerRoot;
	public GameObject startRoot;
	public GameObject disabledRoot;
	public GameObject element;
	public GameObject inProgressParticles;
	public Text price;
	public Text disabledPrice;
	public Text time;
	public Text elementText;
	public Text disabledText;
	public Text quickUpgradePrice;
	public GameObject selectedOption;
	/// <summary>
	/// The spawned model of the current option; Timer shows its child at index 1, so the prefab
	/// needs at least two children, and ExecuteUpgradeProcess destroys it before spawning the next
	/// one.
	/// </summary>
	private GameObject currentOption;

	/// <summary>
	/// Option key chosen in the upgrade popup; stored as nextOption when an upgrade starts and as
	/// currentOption when it is finished.
	/// </summary>
	public string selectedUpgrade;

	private TimeSpan duration;
	private double durationInSeconds;


	public void StartInit()
	{
		gardenElement = WPlayer.garden.gardenElements[elementName];

		// level counts finished upgrades, so with three upgrades and level 3 there is no next one
		// and the panel is hidden.
		if( gardenElement.upgrades.Count>gardenElement.level)
		{
			nextUpgrade = gardenElement.upgrades[gardenElement.level];
		}else
		{
			nextUpgrade = null;
			Unavailable ();
		}
		// Restores the option picked for an upgrade that was started before a reload.
		if(!gardenElement.nextOption.Equals(string.Empty))
		{
			selectedUpgrade = gardenElement.nextOption;
		}
		elementText.text = WLocalization.Get (elementName);
		disabledText.text = WLocalization.Get (elementName);

		// SetUpgradeDetails runs last because its switch on the upgrade's own state can override
		// the panels SetState chose. SetButtons adds listeners on each call, so StartInit is meant
		// to run once per element.
		SetState();
		SetButtons();


		SetUpgradeDetails ();
	}

	void Save()
	{
		WDebug.Log("save");
		List<DBSaveParameter>parametersToSave=new List<DBSaveParameter>();
		parametersToSave.Add(DBSaveParameter.Potion);
		parametersToSave.Add(DBSaveParameter.Garden);

		WSaveLoad.Instance.SaveData("GardenChanged", parametersToSave);
	}

	void Update()
	{
		if(Input.GetKeyDown (KeyCode.C)) //FOR DEBUG
		{
			SetUpgradeDetails ();
		}
	}

	/// <summary>
	/// Checks run in priority order: this element's own running upgrade keeps its panel shown even
	/// though gardenState is INPROGRESS; then a disabled element, another element's running upgrade
	/// or no upgrades left hide both panels; then lack of potions shows the disabled panel, e.g. 40
	/// potions against a price of 50 gives Locked; otherwise Available.
	/// </summary>
	public void SetState()
	{
		if(gardenElement.state == WGarden.State.INPROGRESS)
		{
			Available();
		}else if(gardenElement.state == WGarden.State.UNAVAILABLE || WSceneGarden.gardenState == WGarden.State.INPROGRESS || nextUpgrade==null)
		{
			Unavailable ();
		}else if(WPlayer.GetPlayerPotions () < nextUpgrade.upgradePrice)
		{
			Locked ();
		}else
		{
			Available ();
		}
	}

	void State()
	{
		WDebug.Log ("STATE = " + nextUpgrade.state);
		switch(nextUpgrade.state)
		{
		case WGarden.State.INPROGRESS:
			InProgres (true);
			break;
		case WGarden.State.COMPLETED:
			Completed (true);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Remaining time is recomputed from the stored endTime and the wall clock on each one-second
	/// tick, so time passed while the scene was closed counts too.
	/// </summary>
	IEnumerator Timer()
	{
		while(true)
		{
			WDebug.Log("TAJMER");

			duration = nextUpgrade.endTime.Subtract(DateTime.Now);
			durationInSeconds = duration.TotalSeconds;

			currentOption.transform.GetChild(1).gameObject.SetActive(true);


			// Once endTime has passed, CompleteUpgrade stops every coroutine on this behaviour,
			// including this one; yield break just ends the current tick.
			if(durationInSeconds < 0)
			{
				WDebug.Log("TAJMER durationInSeconds < 0");

				CompleteUpgrade ();

				yield break;
			}

			// Over an hour shows hours and minutes, otherwise minutes and seconds, e.g. 1:05:30
			// left gives "1h : 5m" with the localized suffixes. TimeSpan.Hours is the 0–23
			// component, so whole days are not part of the text.
			if(duration.Hours > 0)
			{
				time.text = duration.Hours + WLocalization.Get("h") + " : " + duration.Minutes + WLocalization.Get("m");
			}else
			{
				time.text = duration.Minutes  + WLocalization.Get("m") + " : " + duration.Seconds + WLocalization.Get("s");
			}

			yield return new WaitForSeconds (1);

		}

	}

	void SetButtons()
	{

		// The upgrade button opens the upgrade popup and scrolls the garden so the element sits in
		// view.
		UnityEngine.Events.UnityAction upgradeListener = delegate {
			OpenUpgradeWindow();
			StartCoroutine(CenterViewToElement());
		};

		upgrade.onClick.AddListener(upgradeListener);

		// The timer button is the quick upgrade: it spends gold and, on a confirmed purchase,
		// completes the running upgrade at once through AfterPurchase.
		UnityEngine.Events.UnityAction quickUpgradeListener = delegate {

			// The price is read at each tap, from the upgrade that is running then.
			int quickUpgradePrice = 0;

			// With no next upgrade the price stays 0, so the gold check always passes.
			if(nextUpgrade!=null)
			{
				quickUpgradePrice =  nextUpgrade.quickUpgradePrice;
			}

			if(WPlayer.GetPlayerGold() >= quickUpgradePrice)
			{
				WPlayer.RemovePlayerGold(quickUpgradePrice, "garden",AfterPurchase);
			}else
			{
				WSingletonePopupController.Instance.ShowPopup( WSingletonePopupController.PopupType.PopupBuyGold, "Garden" );
			}
			
		};
		
		
		timerRoot.onClick.AddListener(quickUpgradeListener);
		
		// The finish button collects a completed upgrade.
		UnityEngine.Events.UnityAction completeListener = delegate {
			FinishUpgrade();
		};
		
		
		finishRoot.onClick.AddListener(completeListener);

	}


	/// <summary>
	/// Callback of the gold purchase: the loading popup is closed in every case, a failed
	/// connection shows an error, a failed sync offers gold for sale, and only when both succeed is
	/// the upgrade completed (logged to analytics as a quick upgrade).
	/// </summary>
	private void AfterPurchase(bool connect, bool sync)
	{
		WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);

		if(!connect)
		{
			WDebug.Log("goldsync Db connection failed");
			WSingletonePopupController.Instance.ShowPopup( WSingletonePopupController.PopupType.PopupInfo,   WLocalization.Get("failed") ,   WLocalization.Get("connection_problem") );
		}
		else if(!sync)
		{
			WDebug.Log("goldsync Sync failed (probao da potrosi zlato koje nema)");
			WSingletonePopupController.Instance.ShowPopup( WSingletonePopupController.PopupType.PopupBuyGold, "Garden" );
		}
		else
		{
			WAnalyticsController.Instance.EvGardenUpgrade(gardenElement.elementName, gardenElement.level, true);
			// Stops Timer so it cannot call CompleteUpgrade a second time for the same upgrade.
			StopAllCoroutines();
			CompleteUpgrade();
		}
	}


	/// <summary>
	/// Needs a non-null nextUpgrade. Sets the end time as now plus the upgrade time, e.g. 12:00
	/// plus 30 minutes gives 12:30, which also becomes the notification time.
	/// </summary>
	public void StartUpgrade()
	{
		WPlayer.RemovePlayerPotions (nextUpgrade.upgradePrice);

		WPlayer.garden.gardenElements[gardenElement.elementName].nextOption=selectedUpgrade;
		nextUpgrade.endTime=DateTime.Now.Add(nextUpgrade.upgradeTime);
		WGameSettings.gardenUpgradeNotification=nextUpgrade.endTime;


		// The running state is written on the upgrade, on the element and on the shared
		// gardenState, which SetState on every element reads.
		WPlayer.garden.gardenElements[gardenElement.elementName].upgrades[gardenElement.level].state = WGarden.State.INPROGRESS;
		WPlayer.garden.gardenElements[gardenElement.elementName].state = WGarden.State.INPROGRESS;
		WSceneGarden.gardenState = WGarden.State.INPROGRESS;

		InProgres (true);

		StartCoroutine(Timer());

		// Lets the scene refresh the other elements so they pick up the INPROGRESS garden state
		// and hide their panels.
		WSceneGarden.Instance.SetStates();

		Save ();
	}

	/// <summary>
	/// Ends the countdown and stores the upgrade as COMPLETED, so after a reload it shows ready to
	/// collect and is not counted again; the element stays INPROGRESS until FinishUpgrade.
	/// </summary>
	private void CompleteUpgrade()
	{
		nextUpgrade.state = WGarden.State.COMPLETED;
		Save ();
		StopAllCoroutines ();
		WGameSettings.gardenUpgradeNotification=DateTime.Now;
		WQuests.Instance.AddUpgradedGardenArea();
		timerRoot.gameObject.SetActive (true);
		Completed (true);
	}


	public void FinishUpgrade()
	{

		// Logged as a normal (not quick) upgrade.
		WAnalyticsController.Instance.EvGardenUpgrade(gardenElement.elementName, gardenElement.level, false);

		timerRoot.gameObject.SetActive (false);
		WDebug.Log("FinishUpgrade");
		// Shows the upgrade button again and hides the timer and finish buttons.
		NewUpgrade (true);
		// Must stay before ExecuteUpgradeProcess is started, or it would cancel that coroutine.
		StopAllCoroutines ();

		inProgressParticles.SetActive(false);

		if(WDialogueManager.Instance.isGardenTutorialActive)
		{
			WSceneGarden.Instance.tutorialObject.SetActive(false);
		}
		if(WSceneGarden.isFirstStarsCollected)
		{
			WSceneGarden.Instance.tutorialObject2.SetActive(false);
		}
		// The record is updated before the animation so the respawned model uses the new
		// currentOption and level.
		UpdateGardenElement ();
		StartCoroutine ( ExecuteUpgradeProcess() );
		Unavailable ();
	}

	/// <summary>
	/// Disables back navigation and gold buying, spawns the upgrade effect under the element, and
	/// after 0.7 s hands its position to the scene's pin flyover, replaces the old model with the
	/// new one playing "GardenItem_create", saves and zooms out. Needs WGardenSceneZoom.instance to
	/// be set.
	/// </summary>
	public IEnumerator ExecuteUpgradeProcess()
	{
		WSceneGarden.Instance.back.gameObject.SetActive(false);
		WSceneGarden.backDisabled = true;
		WSceneGarden.Instance.buyGold.interactable = false;

		GameObject fx = GameObject.Instantiate(WSceneGarden.upgrdFX, element.transform);
		fx.transform.localScale = new Vector3(1f, 1f, 1f);

		yield return new WaitForSeconds (0.7f);

		WSceneGarden.flyingPinStartPosition = fx.transform.position;
		WSceneGarden.Instance.StartCoroutine(WSceneGarden.Instance.UpgradePinFlyover());
		
		Destroy (currentOption);

		SetUpgradeDetails ("GardenItem_create");

		WSceneGarden.Instance.AfterUpgrade();

		Save ();

		StartCoroutine(WGardenSceneZoom.instance.NiceZoomOut());
	}

	/// <summary>
	/// Counts the upgrade, stores the chosen option as current, marks the upgrade COMPLETED and the
	/// element UNAVAILABLE, and sets gardenState to UNLOCKED so other elements can start again.
	/// Then the level rises and the next upgrade is re-read: at level 2 of 3 upgrades it moves to
	/// level 3 and nextUpgrade becomes null.
	/// </summary>
	void UpdateGardenElement()
	{
		WPlayer.garden.totalUpgrades++;
		WPlayer.garden.gardenElements[gardenElement.elementName].currentOption = selectedUpgrade;
		WPlayer.garden.gardenElements[gardenElement.elementName].upgrades[gardenElement.level].state = WGarden.State.COMPLETED;


		WPlayer.garden.gardenElements[gardenElement.elementName].state = WGarden.State.UNAVAILABLE;
		WSceneGarden.gardenState = WGarden.State.UNLOCKED;

		WPlayer.garden.gardenElements[gardenElement.elementName].level++;

		gardenElement = WPlayer.garden.gardenElements[gardenElement.elementName];

		if( gardenElement.upgrades.Count>gardenElement.level)
		{
			nextUpgrade = gardenElement.upgrades[gardenElement.level];
		}else
		{
			nextUpgrade = null;
			Unavailable ();
		}
	}

	/// <summary>
	/// hideCloseButton is true when the tutorial opens the window, so the player cannot leave that
	/// step.
	/// </summary>
	public void OpenUpgradeWindow( bool hideCloseButton=false )
	{
		if(WDialogueManager.Instance.isGardenTutorialActive)
		{
			WSceneGarden.Instance.tutorialObject.SetActive(false);
		}
		if(WSceneGarden.isFirstStarsCollected)
		{
			WSceneGarden.Instance.tutorialObject2.SetActive(false);
		}
		WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupGardenUpgrade,this, gardenElement.level, hideCloseButton);
	}

	/// <summary>
	/// Spawns the model only when a prefab exists for the element's current option; an empty
	/// animState keeps the animator's default state. Then fills prices and duration text in the
	/// same format as Timer, and applies the upgrade's stored state: INPROGRESS restarts Timer,
	/// UNLOCKED leaves the panels as SetState set them.
	/// </summary>
	void SetUpgradeDetails(string animState="")
	{
		
		if(WSceneGarden.upgrades.ContainsKey(gardenElement.currentOption))
		{
			currentOption = Instantiate(WSceneGarden.upgrades[gardenElement.currentOption]);
			currentOption.transform.SetParent(element.transform);
			currentOption.transform.localScale = new Vector3 (1f, 1f, 1f);
			currentOption.transform.localPosition = new Vector3 (0f, 0f,0f);
			if(animState!=string.Empty)
			{
				currentOption.GetComponent<Animator>().Play(animState);
			}
		}

		if(nextUpgrade!=null)
		{
			WDebug.Log("gardenElement.elementName =  "+ gardenElement.elementName);
			WDebug.Log("gardenElement.level =  "+ gardenElement.level);
			WDebug.Log("gardenElement.currentOption =  "+ gardenElement.currentOption);

			price.text = nextUpgrade.upgradePrice.ToString ();
			disabledPrice.text = nextUpgrade.upgradePrice.ToString ();
			quickUpgradePrice.text = nextUpgrade.quickUpgradePrice.ToString ();

			TimeSpan ts = nextUpgrade.upgradeTime;

			if(ts.Hours > 0)
			{
				time.text = ts.Hours + WLocalization.Get("h") + " : " + ts.Minutes + WLocalization.Get("m");
			}else
			{
				time.text = ts.Minutes  + WLocalization.Get("m") + " : " + ts.Seconds + WLocalization.Get("s");
			}
			switch(nextUpgrade.state)
			{
			case WGarden.State.INPROGRESS:
				InProgres (true);
				StartCoroutine(Timer());
				break;
			case WGarden.State.COMPLETED:
				Completed (true);
				break;
			case WGarden.State.UNLOCKED:
				break;
			case WGarden.State.UNAVAILABLE:
				Unavailable ();
				break;
			case WGarden.State.LOCKED: 
				Locked ();
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// true shows only the upgrade button; false shows the timer and finish buttons instead.
	/// </summary>
	private void NewUpgrade(bool active)
	{
		timerRoot.gameObject.SetActive(!active);
		upgrade.gameObject.SetActive(active);
		finishRoot.gameObject.SetActive(!active);
		elementText.text = WLocalization.Get (elementName);
	}

	private void InProgres(bool active)
	{
		// The quick upgrade button appears only from quickUpgradeUnlockLevel on; e.g. with unlock
		// level 2, an element at level 1 shows just the particles.
		if(gardenElement.level>=WSceneGarden.quickUpgradeUnlockLevel)
			timerRoot.gameObject.SetActive(active);
		inProgressParticles.SetActive (active);
		upgrade.gameObject.SetActive (!active);
	}
	/// <summary>
	/// Shows only the finish button, turns the tutorial pointers back on with their animation, and
	/// clears the time text.
	/// </summary>
	private void Completed(bool active)
	{
		timerRoot.gameObject.SetActive(!active);


		upgrade.gameObject.SetActive(!active);
		finishRoot.gameObject.SetActive(active);



		if(WDialogueManager.Instance.isGardenTutorialActive)
		{
			WSceneGarden.Instance.tutorialObject.SetActive(true);
			WSceneGarden.Instance.tutorialObject.GetComponent<WGardenTutorial>().ColorBombAnimationRoot.GetComponent<Animator>().Play("Booster1UnlockedAnimation");
		}
		if(WSceneGarden.isFirstStarsCollected)
		{
			WSceneGarden.Instance.tutorialObject2.SetActive(true);
			WSceneGarden.Instance.tutorialObject2.GetComponent<WGardenTutorial>().ColorBombAnimationRoot.GetComponent<Animator>().Play("Booster1UnlockedAnimation");
		}
			time.text = string.Empty;
	}
	/// <summary>
	/// The disabled panel carries disabledPrice, shown when potions are too few.
	/// </summary>
	private void Locked()
	{
		startRoot.SetActive(false);
		disabledRoot.SetActive(true);
	}
	/// <summary>
	/// Hides both panels.
	/// </summary>
	public void Unavailable()
	{
		startRoot.SetActive(false);
		disabledRoot.SetActive(false);
	}
	/// <summary>
	/// The start panel shows for "portal", once the "path" element has at least one upgrade, or
	/// once the first stars are collected; otherwise both panels stay hidden. The "path" key must
	/// exist in the dictionary.
	/// </summary>
	public void Available()
	{
		if (elementName.Equals("portal"))
		{
			WDebug.Log("elementName.Equals(\"portal\")");
			startRoot.SetActive(true);
			disabledRoot.SetActive(false);
		}else if(WPlayer.garden.gardenElements["path"].level>0)
		{
			WDebug.Log("WPlayer.garden.gardenElements[\"path\"].level > 0");
			startRoot.SetActive(true);
			disabledRoot.SetActive(false);
		}else if(WSceneGarden.isFirstStarsCollected)
		{
			WDebug.Log("WSceneGarden.isFirstStarsCollected = true");
			startRoot.SetActive(true);
			disabledRoot.SetActive(false);
		}else
		{
			Unavailable();
		}
	}

	/// <summary>
	/// Each fixed step moves the parent by 1/12 of the element's offset from the origin (shifted
	/// down 0.5 to leave room for the popup), so the gap shrinks geometrically, e.g. x 1.2 moves
	/// 0.1, leaving 1.1. With z at zero the test reduces to the x-y distance, so the loop ends when
	/// that falls under 0.005.
	/// </summary>
	public IEnumerator CenterViewToElement()
	{
		Vector3 popupCorrection = new Vector3(0, -0.5f);
		float threshold = 0.005f;

		while(((element.transform.position + popupCorrection).magnitude - (element.transform.position + popupCorrection).z) > threshold)
		{
			transform.parent.Translate(-(element.transform.position + popupCorrection).x / 12, -(element.transform.position + popupCorrection).y / 12, 0);
			yield return new WaitForFixedUpdate();
		}
	}
}
