using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns every popup: on Awake it maps each PopupType to its prefab. ShowPopup instantiates the
/// prefab under rootEl, stretches it over the canvas, records it in openedPopups and calls OnShow.
/// Showing a type that is already open only re-runs OnShow on the existing copy. HidePopup removes
/// and destroys an instance, and Update routes the Escape key each frame. The object persists
/// across scene loads, and the other popup scripts reach it through Instance.
/// </summary>
public class WSingletonePopupController : MonoBehaviour
{
    private static WSingletonePopupController _instance;

    /// <summary>
    /// Refreshed from WEndLevel.IsEndGame() on every frame in Update.
    /// </summary>
    public bool isLvlEnd = false;

    public GameObject rootEl;

    public GameObject popupInfo;
    public GameObject popupLevelPlay;
    public GameObject popupLevelComplete;
    public GameObject popupLevelFailed;
    public GameObject popupInviteFriends;
    public GameObject popupLevelTutorial;
    public GameObject popupLevelRewind;

    public GameObject popupBlocker;

    public GameObject popupExitLevel;
    public GameObject popupSettings;
    public GameObject popupChapters;
    public GameObject popupLevelPause;
    public GameObject popupTimeIsUp;
    public GameObject popupExitGame;
    public GameObject popupQuests;
    public GameObject popupBuyGold;
    public GameObject popupGardenUpgrade;
    public GameObject popupGardenReward;
    public GameObject popupLoading;
    public GameObject popupSendLives;
    public GameObject popupMoreLives;
    public GameObject popupClaimReward;
    public GameObject popupBuyBoosters;
    public GameObject popupDragonflyLevelCleared;
    public GameObject popupRate;
	public GameObject popupGetPotion;
    public GameObject popupGardenButtonInfo;
    public GameObject popupViolaMaster;

    public enum PopupType
    {
        PopupInfo = 0,
        PopupLevelPlay,
        PopupLevelComplete,
        PopupLevelFailed,
        PopupInviteFriends,
        PopupLevelTutorial,
        PopupLevelRewind,
        PopupBlocker,
        PopupExitLevel,
        PopupSettings,
        PopupChapters,
        PopupLevelPause,
        PopupTimeIsUp,
        PopupExitGame,
        PopupQuests,
        PopupBuyGold,
        PopupGardenUpgrade,
        PopupGardenReward,
        PopupLoading,
        PopupSendLives,
        PopupClaimReward,
        PopupMoreLives,
        PopupBuyBoosters,
        PopupDragonflyLevelCleared,
        PopupRate,
		PopupGetPotion,
        PopupGardenButtonInfo,
        PopupViolaMaster
    }

    /// <summary>
    /// Opened popups in the order they were shown; the last entry is the top one. ShowPopup reuses
    /// an open instance, so each type appears at most once.
    /// </summary>
    public List<KeyValuePair<PopupType, GameObject>> openedPopups = new List<KeyValuePair<PopupType, GameObject>>();
    /// <summary>
    /// Prefabs by type, filled once per component in AddPopups; a type missing here makes ShowPopup
    /// do nothing beyond the sound.
    /// </summary>
    Dictionary<PopupType, GameObject> allPopups = new Dictionary<PopupType, GameObject>();


    public static WSingletonePopupController Instance
    {
        get
        {
            if (_instance == null)
            {
                // Lazy lookup assumes one controller exists in the scene; if none is found,
                // reading its gameObject throws.
                _instance = GameObject.FindObjectOfType<WSingletonePopupController>();

                //Tell unity not to destroy this object when loading a new scene!
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each PopupType may be registered only once.
    /// </summary>
    void AddPopups()
    {
        allPopups.Add(PopupType.PopupInfo, popupInfo);
        allPopups.Add(PopupType.PopupLevelPlay, popupLevelPlay);
        allPopups.Add(PopupType.PopupLevelComplete, popupLevelComplete);
        allPopups.Add(PopupType.PopupLevelFailed, popupLevelFailed);
        allPopups.Add(PopupType.PopupInviteFriends, popupInviteFriends);
        allPopups.Add(PopupType.PopupLevelTutorial, popupLevelTutorial);
        allPopups.Add(PopupType.PopupLevelRewind, popupLevelRewind);
        allPopups.Add(PopupType.PopupBlocker, popupBlocker);
        allPopups.Add(PopupType.PopupExitLevel, popupExitLevel);
        allPopups.Add(PopupType.PopupSettings, popupSettings);
        allPopups.Add(PopupType.PopupChapters, popupChapters);
        allPopups.Add(PopupType.PopupLevelPause, popupLevelPause);
        allPopups.Add(PopupType.PopupTimeIsUp, popupTimeIsUp);
        allPopups.Add(PopupType.PopupExitGame, popupExitGame);
        allPopups.Add(PopupType.PopupQuests, popupQuests);
        allPopups.Add(PopupType.PopupBuyGold, popupBuyGold);
        allPopups.Add(PopupType.PopupGardenUpgrade, popupGardenUpgrade);
        allPopups.Add(PopupType.PopupGardenReward, popupGardenReward);
        allPopups.Add(PopupType.PopupLoading, popupLoading);
        allPopups.Add(PopupType.PopupSendLives, popupSendLives);
        allPopups.Add(PopupType.PopupClaimReward, popupClaimReward);
        allPopups.Add(PopupType.PopupMoreLives, popupMoreLives);
        allPopups.Add(PopupType.PopupBuyBoosters, popupBuyBoosters);
        allPopups.Add(PopupType.PopupDragonflyLevelCleared, popupDragonflyLevelCleared);
        allPopups.Add(PopupType.PopupRate, popupRate);
		allPopups.Add (PopupType.PopupGetPotion, popupGetPotion);
        allPopups.Add(PopupType.PopupGardenButtonInfo, popupGardenButtonInfo);
        allPopups.Add(PopupType.PopupViolaMaster, popupViolaMaster);
    }

    /// <summary>
    /// The first instance is kept and persists across scenes; a later duplicate destroys its own
    /// GameObject. Destroy takes effect at the end of the frame, so the rest of Awake still runs
    /// and sets up the surviving instance's canvas again.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            if (this != _instance)
                Destroy(this.gameObject);
        }

        DragThresholdUtil.Set();

        AddPopups();

        // The canvas renders in front of the main camera at distance 2 on the "Popup" sorting
        // layer, and rootEl is stretched to fill it.
        _instance.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        _instance.GetComponent<Canvas>().worldCamera = Camera.main;
        _instance.GetComponent<Canvas>().planeDistance = 2;
        _instance.GetComponent<Canvas>().sortingLayerName = "Popup";
		_instance.GetComponent<Canvas> ().sortingOrder = 1;

        _instance.rootEl.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
        _instance.rootEl.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
        _instance.rootEl.GetComponent<RectTransform>().sizeDelta = Vector3.zero;
        _instance.rootEl.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        _instance.rootEl.transform.localScale = Vector3.one;
    }

    void Update()
    {
        BackButtonControl();

        isLvlEnd = WEndLevel.IsEndGame();
    }

    /// <summary>
    /// Escape is ignored while a dialogue, the garden tutorial or the level tutorial popup is
    /// active, or while garden back is disabled. Otherwise the top popup takes the press first.
    /// With no popup open, the action depends on the scene: exit-game popup, map back to play,
    /// exit-level popup, or garden back to map.
    /// </summary>
    public void BackButtonControl()
    {
        if (!WDialogueManager.Instance.isAnyDialogueActive() && !WDialogueManager.Instance.isGardenTutorialActive &&
            !IsPopupOpened(PopupType.PopupLevelTutorial) && !WSceneGarden.backDisabled &&
            Input.GetKeyDown(KeyCode.Escape))
        {
            if (IsClosedLastPopup())
            {
                WDebug.Log("BackButtonControl: zatvaranje popup-a");
                return;
            }

            if (WSceneController.Instance.GetCurrentLoadedScene().Equals("ScenePlay"))
            {
                WDebug.Log("BackButtonControl: scenePlay");
                ShowPopup(PopupType.PopupExitGame);
            }
            else if (WSceneController.Instance.GetCurrentLoadedScene().Equals("SceneMap"))
            {
                WDebug.Log("BackButtonControl: sceneMap");
                WSceneLoading.LoadScene("ScenePlay");
            }
            else if (WSceneController.Instance.GetCurrentLoadedScene().Equals("SceneGame"))
            {
                WDebug.Log("BackButtonControl: sceneGame");
                ShowPopup(PopupType.PopupExitLevel);
            }
            else if (WSceneController.Instance.GetCurrentLoadedScene().Equals("SceneGarden"))
            {
                WDebug.Log("BackButtonControl: sceneGarden");
                WSceneLoading.LoadScene("SceneMap");
            }
        }
    }

    /// <summary>
    /// Returns true whenever any popup is open, even one with canBeClosed false, so the Escape
    /// press is used up without a scene action.
    /// </summary>
    bool IsClosedLastPopup()
    {
        if (IsAnyPopupOpened())
        {
			if (GetLastOpenedPopup ().GetComponent<WPopup> ().canBeClosed)
			{
				GetLastOpenedPopup ().GetComponent<WPopup> ().Hide ();
			}
            return true;
        }

        return false;
    }

    public GameObject GetLastOpenedPopup()
    {
        if (IsAnyPopupOpened())
        {
            return openedPopups[openedPopups.Count - 1].Value;
        }
        return null;
    }

    /// <summary>
    /// A type not in allPopups does nothing after the sound.
    /// </summary>
    public void ShowPopup(PopupType popupType, params object[] param)
    {
        // This sound plays once on every call, for a dialog shown anew or again.
        WSingletoneAudioController.Instance.PlaySound("popupOpen");

        if (allPopups.TryGetValue(popupType, out GameObject popup))
        {
            if (IsPopupOpened(popupType))
            {
                GetPopupByName(popupType).GetComponent<WPopup>().OnShow(param);
            }
            else
            {
                GameObject allocatedPopup = Instantiate(popup);
                allocatedPopup.transform.SetParent(rootEl.transform);
                allocatedPopup.transform.localScale = Vector3.one;
                // The prefab keeps its x and y but z is zeroed, so it lies on the canvas plane.
                allocatedPopup.transform.localPosition = new Vector3(allocatedPopup.transform.localPosition.x, allocatedPopup.transform.localPosition.y, 0);

                allocatedPopup.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
                allocatedPopup.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
                allocatedPopup.GetComponent<RectTransform>().sizeDelta = Vector3.zero;
                allocatedPopup.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                allocatedPopup.GetComponent<RectTransform>().localRotation = Quaternion.identity;

                // The entry is added before OnShow, so code inside OnShow already sees this popup
                // as opened and as the last one.
                openedPopups.Add(new KeyValuePair<PopupType, GameObject>(popupType, allocatedPopup));

                allocatedPopup.GetComponent<WPopup>().OnShow(param);
            }
        }
    }

    /// <summary>
    /// Does nothing when the type is not open. The entry is removed at once, but Destroy only takes
    /// effect at the end of the frame.
    /// </summary>
    public void HidePopup(PopupType popupName)
    {
        if (!IsPopupOpened(popupName))
        {
            return;
        }

        GameObject destroyThisPopup = GetPopupByName(popupName);
        RemovePopupFromList(popupName);
        Destroy(destroyThisPopup);
    }

    /// <summary>
    /// Destroys the instances without calling their Hide, so popup-specific cleanup such as
    /// clearing pause flags does not run.
    /// </summary>
    public void HideAllPopups()
    {
        foreach (KeyValuePair<PopupType, GameObject> item in openedPopups)
        {
            Destroy(item.Value);
        }
        openedPopups.Clear();
    }


    /// <summary>
    /// Iterates a copy, since Hide usually calls HidePopup, which removes entries from openedPopups
    /// while the loop runs. The final Clear drops any entry whose Hide did not remove itself.
    /// </summary>
    public void CloseAllPopups()
    {
        foreach (KeyValuePair<PopupType, GameObject> item in new List<KeyValuePair<PopupType, GameObject>>(openedPopups))
        {
            item.Value.GetComponent<WPopup>().Hide();
        }
        openedPopups.Clear();
    }

    GameObject GetPopupByName(PopupType popupType)
    {
        foreach (KeyValuePair<PopupType, GameObject> item in openedPopups)
        {
            if (item.Key == popupType)
            {
                return item.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns right after Remove, so the loop's enumerator never advances over the changed list.
    /// </summary>
    bool RemovePopupFromList(PopupType popupType)
    {
        foreach (KeyValuePair<PopupType, GameObject> item in openedPopups)
        {
            if (item.Key == popupType)
            {
                openedPopups.Remove(item);
                return true;
            }
        }
        return false;
    }

    public bool IsPopupOpened(PopupType popupType)
    {
        foreach (KeyValuePair<PopupType, GameObject> item in openedPopups)
        {
            if (item.Key == popupType)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsAnyPopupOpened()
    {
        if (openedPopups.Count > 0)
        {
            return true;
        }
        return false;
    }
}
