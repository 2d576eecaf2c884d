/*
 * Runs a two-speaker dialogue box and a few full-screen unlock overlays. StartDialogue checks that
 * a JSON resource exists for the dialogue type and index, then a coroutine loads the file into a
 * queue of lines, sets both portraits and names from the first two entries, and shows the box.
 * DisplayNextSequence shows one line at a time, either from the OK button or from a 4.5 s timer
 * that restarts with each line. When the queue is empty, EndDialogue plays the exit animation and
 * branches on the stored type and index to open a popup, load a scene or grant potions. The garden
 * and quests overlays on animationTempRoot replay their hand animation when Update sees the screen
 * orientation change, and they stay open until ConfirmButtonClicked.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class WDialogueManager : MonoBehaviour
{
    [SerializeField]
    public Text
        nameText,
        dialogueText,
        character1NameText,
        character2NameText;

    [SerializeField]
    public GameObject
        character1NameBackground,
        character2NameBackground,
        character1,
        character2,
        dialogueBox,
        animationTempRoot;

    [SerializeField] public Text infoText;

    /// <summary>
    /// Speaker of the current line. StartDialogueCoroutine sets it to the second speaker and
    /// SetActiveCharacter overwrites it for each line.
    /// </summary>
    private string currCharacter;

    /// <summary>
    /// Lines waiting to be shown. LoadDataFromJson fills it, DisplayNextSequence drains it, and
    /// StartDialogueCoroutine clears it before each load.
    /// </summary>
    private Queue<DialogueData> sentences = new Queue<DialogueData>();
    /// <summary>
    /// Taken from the character field of the first JSON entry, and character2Name from the second.
    /// A name stays empty when the file has fewer entries.
    /// </summary>
    private string character1Name = string.Empty;
    private string character2Name = string.Empty;

    /// <summary>
    /// Index of the running dialogue. EndDialogue and PlayPortalGardenCreatedAnimation read it, and
    /// EndDialogue sets it to -1 when it finishes.
    /// </summary>
    public int indexOFDialogue;

    private float timeLeft;
    /// <summary>
    /// Cleared when loading fails. StartDialogueCoroutine then stops early and EndDialogue skips
    /// the exit animation.
    /// </summary>
    private bool playAnimation = true;
    private bool startTimer = true;

    /// <summary>
    /// getSprite reads fixed slots 0 to 3, so the array needs at least four sprites in that order.
    /// </summary>
    public Sprite[] allSprites;

    private Dictionary<int, DialogueData> dict;

    /// <summary>
    /// currState is the last orientation Update acted on. newState only holds the value polled this
    /// frame.
    /// </summary>
    private WSceneController.ScreenOrientationState currState, newState;

    /// <summary>
    /// Each unlock flag is true from its Play method until ConfirmButtonClicked. It picks which
    /// hand clip OnChangeState replays and feeds isAnyDialogueActive.
    /// </summary>
    private bool isInGardenUnlockedAnimation;
    private bool isInQuestsUnlockedAnimation;

    public bool isInDialogue, isGardenTutorialActive;
    /// <summary>
    /// Static, so it keeps its value across scenes. ConfirmButtonClicked sets it and nothing in
    /// this class clears it.
    /// </summary>
    public static bool isQuestsUnlockedAnimationCompleted;
    private bool isInScaleAnimation;
    private int tempDialogueEndIndex;

    /// <summary>
    /// Chooses the resource prefix (start, end or garden) in CheckData and LoadDataFromJson, and
    /// the branch EndDialogue takes.
    /// </summary>
    public enum DialogueType
    {
        GardenDialogue,
        StartMapDialogue,
        EndMapDialogue
    }

    private static WDialogueManager _instance;

    private DialogueType diagType;

    /// <summary>
    /// Falls back to a scene search when accessed before Awake has registered an instance, and
    /// marks the found object to survive scene loads.
    /// </summary>
    public static WDialogueManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<WDialogueManager>();
                DontDestroyOnLoad(
                    _instance.gameObject);
            }

            return _instance;
        }
    }

    /// <summary>
    /// Records the starting orientation so the first Update does not treat it as a change.
    /// </summary>
    void Start()
    {
        currState = WSceneController.Instance.GetState();
    }

    /// <summary>
    /// Polls the orientation every frame and calls OnChangeState only on a transition.
    /// </summary>
    void Update()
    {
        newState = WSceneController.Instance.GetState();

        if (currState != newState)
        {
            currState = newState;

            OnChangeState();
        }
    }

    /// <summary>
    /// Hand clips ending in 1 are for landscape and those ending in 2 for portrait. Both play on
    /// Animator layer 1. If both unlock flags are set, the quests clip is played last.
    /// </summary>
    private void OnChangeState()
    {
        if (isInGardenUnlockedAnimation)
        {
            if (currState == WSceneController.ScreenOrientationState.LANDSCAPE)
            {
                // Turning the object off and on restarts its Animator before the hand clip for the
                // new layout is played.
                animationTempRoot.gameObject.SetActive(false);
                animationTempRoot.gameObject.SetActive(true);
                animationTempRoot.transform.GetComponent<Animator>()
                    .
                    Play("PortalGardenAvailableHand1", 1);
            }

            if (currState == WSceneController.ScreenOrientationState.PORTRAIT)
            {
                animationTempRoot.gameObject.SetActive(false);
                animationTempRoot.gameObject.SetActive(true);
                animationTempRoot.transform.GetComponent<Animator>()
                    .
                    Play("PortalGardenAvailableHand2", 1);
            }
        }

        if (isInQuestsUnlockedAnimation)
        {
            if (currState == WSceneController.ScreenOrientationState.LANDSCAPE)
            {
                animationTempRoot.gameObject.SetActive(false);
                animationTempRoot.gameObject.SetActive(true);
                animationTempRoot.transform.GetComponent<Animator>()
                    .
                    Play("QuestsAvailableHand1", 1);
            }

            if (currState == WSceneController.ScreenOrientationState.PORTRAIT)
            {
                animationTempRoot.gameObject.SetActive(false);
                animationTempRoot.gameObject.SetActive(true);
                animationTempRoot.transform.GetComponent<Animator>()
                    .
                    Play("QuestsAvailableHand2", 1);
            }
        }
    }

    /// <summary>
    /// The first manager is kept across scene loads. Any later copy, such as one in a reloaded
    /// scene, destroys its own GameObject so Instance stays unique.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            Destroy(gameObject);
        }

        sentences = new Queue<DialogueData>();
    }

    public void StartDialogue(int index, DialogueType type)
    {
        // These are set before the resource check so EndDialogue, which reads diagType and
        // indexOFDialogue, sees the values of this request.
        isInDialogue = true;
        diagType = type;
        indexOFDialogue = index;

        // When the check fails the box is hidden and no dialogue runs, and an end-map dialogue
        // still sets the flags EndDialogue would set for it.
        if (CheckData(index, type))
        {
            StartCoroutine(StartDialogueCoroutine(index, type));
        }
        else
        {
            isInDialogue = false;
            dialogueBox.gameObject.SetActive(false);
            if (type == DialogueType.EndMapDialogue)
            {
                WSceneMap.decreaseCurrentMapPart = false;
                WPlayer.showDialogueStart = true;
            }
        }
    }

    public IEnumerator StartDialogueCoroutine(
        int index,
        DialogueType type)
    {
        // Reset on every start so a previous failed load does not suppress this dialogue's exit
        // animation.
        playAnimation = true;

        character1Name = string.Empty;
        character2Name = string.Empty;

        // The box stays hidden while portraits and names are rebuilt, and is shown again once they
        // are set.
        dialogueBox.gameObject.SetActive(false);

        nameText.GetComponent<Text>()
                .text = index.ToString();

        sentences.Clear();

        LoadDataFromJson(
            index,
            type);

        // A load that failed has already ended the dialogue.
        if (!playAnimation) yield break;

        // Child 2 of each character object holds the portrait Image. SetNativeSize sizes it to the
        // sprite, and the position is then recentred.
        character1.transform.GetChild(2)
                  .GetComponent<Image>()
                  .sprite = getSprite(character1Name);

        character1.transform.GetChild(2)
                  .GetComponent<Image>()
                  .SetNativeSize();

        character1.transform.GetChild(2)
                  .localPosition = new Vector3(0f, 0f, 0f);

        Vector3 portraitScale1 = character1.transform.GetChild(2)
                                  .GetComponent<RectTransform>()
                                  .localScale;

        // Only x is replaced, and y and z keep their current scale. Viola is mirrored opposite to
        // the others on each side. For example, Viola on the left gets -1 and Kyra on the right
        // also gets -1.
        if (character1Name == "Viola") portraitScale1.x = -1;
        else portraitScale1.x = 1;

        character1.transform.GetChild(2)
                  .GetComponent<RectTransform>()
                  .localScale = portraitScale1;

        character1NameText.GetComponent<Text>()
                          .text = character1Name;

        character2.transform.GetChild(2)
                  .GetComponent<Image>()
                  .sprite = getSprite(character2Name);

        character2.transform.GetChild(2)
                  .GetComponent<Image>()
                  .SetNativeSize();

        character2.transform.GetChild(2)
                  .localPosition = new Vector3(0f, 0f, 0f);

        Vector3 portraitScale2 = character2.transform.GetChild(2)
                                  .GetComponent<RectTransform>()
                                  .localScale;

        // This is the reverse of the rule for character1: Viola on the right gets 1 and any other
        // name gets -1.
        if (character2Name == "Viola") portraitScale2.x = 1;
        else portraitScale2.x = -1;

        character2.transform.GetChild(2)
                  .GetComponent<RectTransform>()
                  .localScale = portraitScale2;

        character2NameText.GetComponent<Text>()
                          .text = character2Name;

        currCharacter = character2Name;

        // PlayQuestsAvailableAnimationCoroutine sets this value back to 0.
        if (index == 1 && type == DialogueType.EndMapDialogue)
        {
            WSceneMap.translateButtons = 75;
        }

        dialogueBox.gameObject.SetActive(true);

        // A zero-second wait still yields, so the first line appears on a later frame after the
        // box is activated.
        yield return new WaitForSeconds(0f);

        DisplayNextSequence();
    }

    /// <summary>
    /// The garden root is shown only while a dialogue with index 2 is still marked in progress, and
    /// hidden otherwise. The landscape clip or the "2" variant is chosen by the current
    /// orientation.
    /// </summary>
    private IEnumerator PlayPortalGardenCreatedAnimation()
    {
        if (!isInDialogue || indexOFDialogue != 2)
        {
            WSceneMap.instance.gardenRoot.gameObject.SetActive(false);
        }
        else
        {
            WSceneMap.instance.gardenRoot.gameObject.SetActive(true);
        }

        WSceneMap.shouldGardenButtonBeHidden = true;

        infoText.GetComponent<Text>()
                .text = WLocalization.Get("garden_unlocked_info_text");

        if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            animationTempRoot.transform.GetComponent<Animator>()
                             .Play("PortalGardenCreatedAnimation");
        }
        else
        {
            animationTempRoot.transform.GetComponent<Animator>()
                             .Play("PortalGardenCreatedAnimation2");
        }

        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// The clip name is built from the index. For example, an end-map dialogue with index 3 plays
    /// "StoryEndChapter3Animation".
    /// </summary>
    private IEnumerator PlayStoryAnimation(int index)
    {
        if (diagType == DialogueType.EndMapDialogue)
        {
            animationTempRoot.transform.GetComponent<Animator>()
                .
                Play("StoryEndChapter" + index + "Animation");

            yield return new WaitForSeconds(0f);
        }
        else
        {
            animationTempRoot.transform.GetComponent<Animator>()
                .
                Play("StoryStartChapter" + index + "Animation");

            yield return new WaitForSeconds(0f);
        }
    }

    /// <summary>
    /// The flag is set before the coroutine so orientation changes during the overlay already
    /// replay the right hand clip.
    /// </summary>
    public void PlayPortalGardenAvailableAnimation()
    {
        isInGardenUnlockedAnimation = true;
        animationTempRoot.gameObject.SetActive(true);
        StartCoroutine(PlayPortalGardenAvailableAnimationCoroutine());
        WSceneGarden.isFirstEnter = true;
    }

    /// <summary>
    /// The panel clip on layer 0 and the hand clip on layer 1 start in the same frame.
    /// </summary>
    IEnumerator PlayPortalGardenAvailableAnimationCoroutine()
    {
        infoText.GetComponent<Text>()
                .text = WLocalization.Get("garden_available_info_text");

        if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            animationTempRoot.transform.GetComponent<Animator>()
                .
                Play("PortalGardenAvailableAnimation", 0);

            animationTempRoot.transform.GetComponent<Animator>()
                .
                Play("PortalGardenAvailableHand1", 1);
        }
        else
        {
            animationTempRoot.transform.GetComponent<Animator>()
                .
                Play("PortalGardenAvailableAnimation2", 0);

            animationTempRoot.transform.GetComponent<Animator>()
                .
                Play("PortalGardenAvailableHand2", 1);
        }

        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// Hides the overlay and acts on whichever unlock flags are set, then clears both so later
    /// orientation changes no longer replay hand clips.
    /// </summary>
    public void ConfirmButtonClicked()
    {
        animationTempRoot.gameObject.SetActive(false);

        if (isInGardenUnlockedAnimation)
        {
            WSceneLoading.LoadScene("SceneGarden");
        }

        if (isInQuestsUnlockedAnimation)
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupQuests, null);
            isQuestsUnlockedAnimationCompleted = true;
        }

        isInGardenUnlockedAnimation = false;
        isInQuestsUnlockedAnimation = false;
    }

    public void PlayQuestsAvailableAnimation()
    {
        isInQuestsUnlockedAnimation = true;
        animationTempRoot.gameObject.SetActive(true);
        StartCoroutine(PlayQuestsAvailableAnimationCoroutine());
    }

    /// <summary>
    /// The hand starts after 40% of the panel clip (length / 2.5). For example, a 2 s clip gives a
    /// 0.8 s wait. An unknown clip gives a wait of 0.
    /// </summary>
    IEnumerator PlayQuestsAvailableAnimationCoroutine()
    {
        infoText.GetComponent<Text>()
                .text = WLocalization.Get("quests_unlocked_info_text");

        if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            animationTempRoot.transform.GetComponent<Animator>()
                .
                Play("QuestsAvailableAnimation");

            yield return new WaitForSeconds(
                getLengthOfAnimation(
                    animationTempRoot.transform.GetComponent<Animator>(),
                    "QuestsAvailableAnimation") / 2.5f);

            animationTempRoot.transform.GetComponent<Animator>()
                .
                Play("QuestsAvailableHand1", 1);
        }
        else
        {
            animationTempRoot.transform.GetComponent<Animator>()
                .
                Play("QuestsAvailableAnimation2");

            yield return new WaitForSeconds(
                getLengthOfAnimation(
                    animationTempRoot.transform.GetComponent<Animator>(),
                    "QuestsAvailableAnimation2") / 2.5f);

            animationTempRoot.transform.GetComponent<Animator>()
                .
                Play("QuestsAvailableHand2", 1);
        }

        // After the quests button is shown, translateButtons returns to 0 one frame later, undoing
        // the 75 set for end-map dialogue 1.
        WSceneMap.instance.ShowQuestsButtonFunction();
        yield return new WaitForSeconds(0f);
        WSceneMap.translateButtons = 0;
    }

    /// <summary>
    /// Hides the overlay 0.25 s after the clip's length. If the clip is not found, only the 0.25 s
    /// remains.
    /// </summary>
    private IEnumerator PlayFirstTimeInGardenAnimationCoroutine()
    {
        infoText.GetComponent<Text>()
                .text = "?";

        animationTempRoot.transform.GetComponent<Animator>()
                         .Play("FirstTimeInGardenAnimation");

        yield return new WaitForSeconds(
            getLengthOfAnimation(
                animationTempRoot.transform.GetComponent<Animator>(),
                "FirstTimeInGardenAnimation") + 0.25f);

        animationTempRoot.gameObject.SetActive(false);
    }

    public void DisplayNextSequence()
    {
        // The string form is needed here: StopCoroutine by name only stops coroutines started by
        // the same name, so the timer must also be started with the string below or a manual
        // skip would leave the old 4.5 s timer running and jump two lines ahead.
        StopCoroutine("timerCoroutine");

        // Reaching an empty queue, from a tap or from the timer, ends the dialogue instead of
        // dequeuing.
        if (sentences.Count == 0)
        {
            StartCoroutine(EndDialogue());
            startTimer = false;
            return;
        }

        startTimer = true;

        if (startTimer)
        {
            StartCoroutine("timerCoroutine");
        }

        // Lines come out in file order, and the first two entries are shown as lines too.
        DialogueData line = sentences.Dequeue();

        // The speaker highlight runs on its own coroutine, so the text changes without waiting for
        // it.
        StartCoroutine(SetActiveCharacter(line.character));

        // The sentence field is a localization key, not display text.
        dialogueText.GetComponent<Text>()
                    .text = WLocalization.Get(line.sentence);
    }

    /// <summary>
    /// Auto-advance. Every DisplayNextSequence call stops and restarts it, so each line stays at
    /// most 4.5 s unless skipped sooner.
    /// </summary>
    private IEnumerator timerCoroutine()
    {
        yield return new WaitForSeconds(4.5f);

        DisplayNextSequence();
    }

    /// <summary>
    /// Only a match with character2Name plays the second-speaker highlight. Any other name,
    /// including an empty one, highlights character 1 on layer 1 of the box's Animator.
    /// </summary>
    private IEnumerator SetActiveCharacter(string character)
    {
        currCharacter = character;

        if (currCharacter == character2Name)
        {
            dialogueBox.GetComponent<Animator>()
                       .Play("SetCharacter2Active", 1);

            yield return new WaitForSeconds(
                getLengthOfAnimation(
                    dialogueBox.transform.GetComponent<Animator>(),
                    "SetCharacter2Active") + 0.1f);
        }
        else
        {
            dialogueBox.GetComponent<Animator>()
                       .Play("SetCharacter1Active", 1);

            yield return new WaitForSeconds(
                getLengthOfAnimation(
                    dialogueBox.transform.GetComponent<Animator>(),
                    "SetCharacter1Active") + 0.1f);
        }
    }

    public void OkButtonClicked()
    {
        // After the last line the dialogue is over; taps during its exit animation do nothing.
        if (!isInScaleAnimation && isInDialogue)
        {
            DisplayNextSequence();
        }
    }

    /// <summary>
    /// Runs both after the last line and after a failed load. In both cases the type-specific
    /// branch below is applied.
    /// </summary>
    private IEnumerator EndDialogue()
    {
        isInDialogue = false;
        
        if (playAnimation)
        {                
            dialogueBox.transform.GetComponent<Animator>()
                       .Play("DialogueExitAnimation");

            // 0.4 s is given for the exit clip before the box is deactivated.
            yield return new WaitForSeconds(0.4f);
        }
        
        dialogueBox.gameObject.SetActive(false);

        switch (diagType)
        {
            case DialogueType.StartMapDialogue:

                // The wait uses the landscape clip's length even in portrait. The garden button
                // appears 0.25 s after it.
                if (indexOFDialogue == 2)
                {            
                    animationTempRoot.gameObject.SetActive(true);
                    StartCoroutine(PlayPortalGardenCreatedAnimation());
                    
                    yield return new WaitForSeconds(
                        getLengthOfAnimation(
                            animationTempRoot.transform.GetComponent<Animator>(),
                            "PortalGardenCreatedAnimation") + 0.25f);
        
                    animationTempRoot.gameObject.SetActive(false);
                    WSceneMap.instance.ShowGardenButtonFunction();
                }

                // The next level is one past the number passed, capped at the total. For example,
                // 5 passed of 20 gives level 6, and 20 of 20 gives level 20.
                int levelsPassedCount = WPlayer.GetLevelScores().Count;
                int levelOn = 0;

                if (levelsPassedCount < WMetaData.GetNumberOfAllLevels())
                {
                    levelOn = levelsPassedCount + 1;
                }
                else
                {
                    levelOn = levelsPassedCount;
                }
                
                WMetaData.currentLevel = levelOn;
                WSceneMap.pressedButton = levelOn;
            
                WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLevelPlay, new object[]{levelOn});
                break;
    
            // Clears the map-part flag and reloads the map scene with the start-dialogue flag
            // raised.
            case DialogueType.EndMapDialogue :
                WSceneMap.decreaseCurrentMapPart = false;
                WPlayer.showDialogueStart = true;
                WSceneLoading.LoadScene("SceneMap");
                break;
    
            case DialogueType.GardenDialogue :
                // Garden dialogue 1 grants 1000 potions and starts the tutorial. Dialogue 2
                // re-enables the garden controls and returns to the map.
                if (indexOFDialogue == 1)
                {
                    WPlayer.AddPlayerPotions(1000);
        
                    WSingletonePopupController.Instance.ShowPopup(
                        WSingletonePopupController.PopupType.PopupGetPotion,
                        new object[]{WPopupGetPotion.CauseOfOpening.GARDEN});
        
                    isGardenTutorialActive = true;
                }
                else if (indexOFDialogue == 2)
                {
                    WSceneGarden.Instance.gardenZoom.enabled = true;
                    WSceneGarden.Instance.back.gameObject.SetActive(true);
                    WSceneGarden.backDisabled = false;
                    WSceneGarden.Instance.buyGold.interactable = true;
        
                    WSceneMap.showGardenButtonInfo = true;
        
                    WSceneLoading.LoadScene("SceneMap");
                }
                break;
        }

        // Cleared last so checks on indexOFDialogue after the dialogue no longer match any
        // dialogue.
        indexOFDialogue = -1;
    }
    
    /// <summary>
    /// Any exception here is caught: a missing asset (null TextAsset), bad JSON or a null data
    /// list. The load is then abandoned, and EndDialogue runs without the exit animation.
    /// </summary>
    private void LoadDataFromJson(int index, DialogueType type)
    {
        try
        {
            // Both portraits and the second name background are re-enabled before each load.
            character1.gameObject.SetActive(true);
            character2.gameObject.SetActive(true);
            character2NameBackground.gameObject.SetActive(true);
            
            TextAsset jsonFile;
            DialogueDataArray dialogue;
            
            switch (type)
            {
                case DialogueType.StartMapDialogue:
                    jsonFile = Resources.Load<TextAsset>("Dialogues/dialogue_start_" + index);
                    dialogue = JsonConvert.DeserializeObject<DialogueDataArray>(jsonFile.ToString());
                    break;
                case DialogueType.EndMapDialogue:
                    jsonFile = Resources.Load<TextAsset>("Dialogues/dialogue_end_" + index);
                    dialogue = JsonConvert.DeserializeObject<DialogueDataArray>(jsonFile.ToString());
                    break;
                case DialogueType.GardenDialogue:
                    
                    jsonFile = Resources.Load<TextAsset>("Dialogues/dialogue_garden_" + index);
                    dialogue = JsonConvert.DeserializeObject<DialogueDataArray>(jsonFile.ToString());
                    
                    break;
                default:
                    
                    jsonFile = Resources.Load<TextAsset>("Dialogues/dialogue_start_" + index);
                    dialogue = JsonConvert.DeserializeObject<DialogueDataArray>(jsonFile.ToString());
                    
                    break;
            }

            int entryIndex = 0;

            // The first entry names speaker 1 and the second names speaker 2. All entries are
            // enqueued in file order.
            foreach (DialogueData data in dialogue.data)
            {
                if (entryIndex == 0)
                {
                    character1Name = data.character;
                }

                if (entryIndex == 1)
                {
                    character2Name = data.character;
                }

                entryIndex++;
                sentences.Enqueue(data);
            }
        }
        catch
        {
            playAnimation = false;
            StartCoroutine(EndDialogue());
        }
    }

    /// <summary>
    /// Scans every clip of the controller by name, and the last match wins. It returns 0 when no
    /// clip matches, so callers fall back to their added constant alone.
    /// </summary>
    private float getLengthOfAnimation(Animator anim, string animationName)
    {
        float time = 0;
        RuntimeAnimatorController ac = anim.runtimeAnimatorController;

        for (int i = 0; i < ac.animationClips.Length; i++)
        {
            if (ac.animationClips[i].name == animationName)
            {
                time = ac.animationClips[i].length;
            }
        }

        return time;
    }

    /// <summary>
    /// Builds the same resource path as LoadDataFromJson. For example, a garden dialogue with index
    /// 2 becomes "Dialogues/dialogue_garden_2".
    /// </summary>
    private bool CheckData(int index, DialogueType type)
    {
        bool found = true;
        string path;

        switch (type)
        {
            case DialogueType.StartMapDialogue:
                path = "start";
                break;
            case DialogueType.EndMapDialogue:
                path = "end";
                break;
            case DialogueType.GardenDialogue:
                path = "garden";
                break;
            default:
                path = string.Empty;
                break;
        }

        // Resources.Load returns null for a missing asset rather than throwing, so the null is
        // checked; the catch is reached only on an exception from the load itself.
        try
        {
            TextAsset jsonFile = Resources.Load<TextAsset>("Dialogues/dialogue_" + path + "_" + index);
            found = jsonFile != null;
        }
        catch
        {
            found = false;
        }

        return found;
    }

    /// <summary>
    /// Measures the PortalGardenCreatedAnimation clip on the overlay Animator and adds 0.75 s,
    /// giving 0.75 s if the clip is absent.
    /// </summary>
    public float getLengthOfQuestsAvailableAnimation()
    {
        return getLengthOfAnimation(animationTempRoot.transform.GetComponent<Animator>(), "PortalGardenCreatedAnimation") + 0.75f;
    }

    /// <summary>
    /// Stays true through a dialogue and through either unlock overlay until it is confirmed.
    /// </summary>
    public bool isAnyDialogueActive()
    {
        return isInDialogue || isInGardenUnlockedAnimation || isInQuestsUnlockedAnimation;
    }

    /// <summary>
    /// Maps the four known names to fixed slots. Any other name, including an empty one, returns
    /// null and leaves the portrait without a sprite.
    /// </summary>
    public Sprite getSprite(string name)
    {
        switch (name)
        {
            case "Viola":
                return allSprites[0];
            case "Otus":
                return allSprites[1];
            case "Kyra":
                return allSprites[2];
            case "Desmond":
                return allSprites[3];
            default:
                return null;
        }
    }
}
