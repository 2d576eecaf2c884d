using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The scenes of the game as the code infers them: which game scripts each scene holds (one GameObject per
/// script, or several on one object where the code takes one from the other), the popup prefabs of
/// WSingletonePopupController, and the inspector values without which a job cannot run.
/// </summary>
public static class SceneTable
{
    public static readonly Dictionary<string, Type[][]> Scenes = new Dictionary<string, Type[][]>
    {
        ["SceneLoadGame"] = new[]
        {
            new[] { typeof(EventSystem) }, new[] { typeof(WSceneLoadGame) }, new[] { typeof(SplashScreenOrientation) },
            new[] { typeof(WSingletonePopupController) }, new[] { typeof(WFadeController) },
            // the voice-over comes before the sound effects, which extend it, so that each of the controller's fields finds its own
            new[] { typeof(WSingletoneAudioController), typeof(WAudioVoiceOver), typeof(WAudioSound), typeof(WAudioMusic) }, new[] { typeof(WDialogueManager) },
            new[] { typeof(WQuests) }, new[] { typeof(WSingletoneNotifications) }, new[] { typeof(WSingletoneFocusChange) },
        },
        // the title holds the scene controller too, which the boot has already made (its copy here goes)
        ["ScenePlay"] = new[] { new[] { typeof(EventSystem) }, new[] { typeof(WScenePlay) }, new[] { typeof(WSceneController) } },
        // the scene between two others, which loads the one asked for
        ["SceneLoading"] = new[] { new[] { typeof(EventSystem) }, new[] { typeof(WSceneLoading) } },
        ["SceneMap"] = new[]
        {
            new[] { typeof(EventSystem) }, new[] { typeof(WPlayerAvatar) }, new[] { typeof(WSceneMap) }, new[] { typeof(WSceneControllerMap) },
            new[] { typeof(WScrollViewOnDrag) }, new[] { typeof(WPointerListener) },
        },
        ["SceneGame"] = new[]
        {
            new[] { typeof(EventSystem) }, new[] { typeof(WSceneGame) }, new[] { typeof(WSceneControllerGame) }, new[] { typeof(WMain), typeof(WLevelTimer) },
            new[] { typeof(WHUD) }, new[] { typeof(WShooter) }, new[] { typeof(WShooterInput) },
            new[] { typeof(WShooterTouchReplace) }, new[] { typeof(WTextureResources) }, new[] { typeof(WTutorialManager) },
            new[] { typeof(WCamera) }, new[] { typeof(WScreenOrientation) }, new[] { typeof(WHighlighterLineShooter) },
            // WMetaData's Awake loads the level into the HUD, the shooter and WMain, so it wakes after them
            new[] { typeof(WMetaData) },
        },
        ["SceneGarden"] = new[]
        {
            new[] { typeof(EventSystem) }, new[] { typeof(WSceneGarden) }, new[] { typeof(WGardenSceneZoom) }, new[] { typeof(WGardenScroll) },
        },
    };

    /// <summary>Inspector values without which a job cannot run (art is blank).</summary>
    static readonly Dictionary<Type, Action<Component>> Inspector = new Dictionary<Type, Action<Component>>
    {
        // the popups open under it, in the scene
        [typeof(WSingletonePopupController)] = c => ((WSingletonePopupController)c).rootEl = Child(c, "Popups"),
        // a button per gold package, inside the popup
        [typeof(WPopupBuyGold)] = c => ((WPopupBuyGold)c).goldPackageButtons =
            Enumerable.Range(1, 5).Select(i => Child(c, "GoldPackage" + i)).ToList(),
        // the map's scroll content (the part prefabs go under it), the avatar's box, the two HUD animators, the pin sprites
        [typeof(WSceneMap)] = c =>
        {
            var map = (WSceneMap)c;
            map.backgroundRect = (RectTransform)new GameObject("Background").transform;
            map.playerBox = UnityEngine.Object.FindObjectOfType<WPlayerAvatar>().gameObject;
            map.hudAnimators = new[] { new GameObject("TopHUD").AddComponent<Animator>(), new GameObject("BottomHUD").AddComponent<Animator>() };
            map.mapIconsButtons = Sprites(15);
        },
        // the portraits of Viola, Otus, Kyra and Desmond
        [typeof(WDialogueManager)] = c => ((WDialogueManager)c).allSprites = Sprites(4),
        // an icon per LevelType; the ranking inside the popup and its entries (a friend's, the player's) with name, score and four medals
        [typeof(WPopupLevelPlay)] = c =>
        {
            var popup = (WPopupLevelPlay)c;
            popup.levelTypeSprites = Sprites(5);
            popup.friendsRoot = Child(popup, "Friends");
            popup.friendPrefab = HighScore("FriendHighScore");
            popup.mePrefab = HighScore("MeHighScore");
        },
        // the result's three stars (the ones not earned are hidden) and the friends' ranking, inside the popup, as in PopupLevelPlay
        [typeof(WPopupLevelComplete)] = c =>
        {
            var popup = (WPopupLevelComplete)c;
            popup.fullLevelStars = Enumerable.Range(1, 3).Select(i => Child(popup, "FullLevelStar" + i)).ToArray();
            // retry shows only on a replay short of three stars
            popup.retryPopupButton = Child(popup, "retryPopupButton").AddComponent<UnityEngine.UI.Button>();
            popup.retryPopupButton.gameObject.SetActive(false);
            popup.friendsRoot = Child(popup, "Friends");
            popup.friendPrefab = HighScore("FriendHighScore");
            popup.mePrefab = HighScore("MeHighScore");
        },
        // the chapter pictures (0: locked), the panel the cards go in, and the cards (completed, in progress, locked)
        [typeof(WPopupChapters)] = c =>
        {
            var popup = (WPopupChapters)c;
            popup.chapterImages = Sprites(6);
            popup.ChaptersScrollingPanel = (RectTransform)Child(popup, "Chapters").transform;
            popup.chapterCompleted = ChapterCard("ChapterCompleted");
            popup.chapterInProgress = ChapterCard("ChapterInProgress");
            popup.chapterLocked = ChapterCard("ChapterLocked");
        },
        // the player's potion count, in a row of the popup that it hides
        [typeof(WPopupGetPotion)] = c => ((WPopupGetPotion)c).potionPlayerAmount =
            Child(Child(c, "PlayerPotions").transform, "Amount").GetComponent<UnityEngine.UI.Text>(),
        // the booster buttons (three in each of the two HUD layouts), their stock indicators and the score stars
        [typeof(WHUD)] = c =>
        {
            var hud = (WHUD)c;
            hud.boosterBtns = Enumerable.Range(0, 6).Select(i => new GameObject("Booster" + i).AddComponent<UnityEngine.UI.Button>()).ToArray();
            // each clicks its booster (1 to 3, in each layout)
            foreach (int i in Enumerable.Range(0, 6))
                hud.boosterBtns[i].onClick.AddListener(() => hud.BoosterButtonClicked(i % 3 + 1));
            hud.boosterIndicators1 = Enumerable.Range(0, 3).Select(i => new GameObject("BoosterIndicator1" + i)).ToArray();
            hud.boosterIndicators2 = Enumerable.Range(0, 3).Select(i => new GameObject("BoosterIndicator2" + i)).ToArray();
            // each empty score star sits under the object whose animation plays when the star is reached
            GameObject Star(string n) => Child(Child(c, "ScoreStar" + n).transform, "ScoreStarEmpty" + n);
            hud.ScoreStarEmpty10 = Star("10"); hud.ScoreStarEmpty11 = Star("11"); hud.ScoreStarEmpty12 = Star("12");
            hud.ScoreStarEmpty20 = Star("20"); hud.ScoreStarEmpty21 = Star("21"); hud.ScoreStarEmpty22 = Star("22");
            // the Thunderbolt booster's cone (the shooter finds it by name)
            hud.thunderBallPrefab = Host.Prefab("ThunderBallRoot", typeof(WThunderBallBooster));
            // the combo tutorials of levels 31 and 34 (their confirm button shoots), in the HUD
            hud.HUDInGame = Child(c, "HUDInGame");
            hud.ColorBombTutorialRootPrefab = Host.Prefab("ColorBombTutorialRoot", typeof(WColorBombTutorial));
            hud.FireBombTutorialRootPrefab = Host.Prefab("FireBombTutorialRoot", typeof(WFireBombTutorial));
            // the booster-unlocked tutorial of levels 19, 28 and 37 (its confirm button arms the booster), in the HUD
            hud.BoosterUnlockedTutorialRootPrefab = Host.Prefab("BoosterUnlockedTutorialRoot", typeof(WBoosterUnlockedTutorial));
            // the chakra meter (levels with chakraSpeedIncrease) and where it sits in each HUD layout
            hud.chakraPrefab = Host.Prefab("Chakra", typeof(WChakraNew));
            hud.chakraParentLandscape = Child(c, "ChakraLandscape").transform;
            hud.chakraParentPortrait = Child(c, "ChakraPortrait").transform;
            // where a released dragonfly flies to (found by name; its first child's particles play as it lands)
            Child(c, "DragonflyTarget");
        },
        // the path prefab, with its line material for each of the five map parts
        [typeof(WMetaData)] = c =>
        {
            GameObject path = Host.Prefab("LevelPath", typeof(WLevelPath));
            path.GetComponent<WLevelPath>().pathMaterials = Assets<Material>("path", 5);
            // the hole at the path's end, in the path; it turns on its snow or gummy thrower when the level has one
            GameObject hole = Host.Prefab("PathHole", typeof(WPathHole), typeof(WSnowBallHole), typeof(WGummyHole));
            hole.transform.SetParent(path.transform);
            hole.GetComponent<WSnowBallHole>().enabled = hole.GetComponent<WGummyHole>().enabled = false;
            path.GetComponent<WLevelPath>().pathHole = hole.GetComponent<WPathHole>();
            ((WMetaData)c).prefabLevelPath = path;
        },
        // the shooter's ball holders turn with it; the current ball's holder sits under the object that animates it
        [typeof(WShooter)] = c =>
        {
            var shooter = (WShooter)c;
            shooter.currentBallToShootRoot = Child(Child(c, "CurrentBall").transform, "CurrentBallRoot").transform;
            shooter.nextBallToShootRoot = Child(c, "NextBallRoot").transform;
            // the current ball sits in the shooter's mouth, ahead of its pivot (the Thunderbolt's cone opens from it)
            shooter.currentBallToShootRoot.parent.localPosition = new Vector3(0.5f, 0f, 0f);
            // the spots it hops between on levels with several, in the scene
            shooter.replaceAreaRoot = new GameObject("ReplaceAreas").transform;
        },
        // prefabs whose script the game expects in them: the combo colour bomb and fire ball, the Desmond boss level's addon
        [typeof(WTextureResources)] = c =>
        {
            var textures = (WTextureResources)c;
            textures.colorBomb = Host.Prefab("ColorBomb", typeof(WColorBomb));
            textures.fireBallAnimation = Host.Prefab("FireBall", typeof(WMegaCylevexFireBall));
            textures.fireBallChakraAnimation = Host.Prefab("ChakraFireBall", typeof(WChakraBallHandlerl));
            textures.DesmondPrefab = Host.Prefab("Desmond", typeof(WDesmond));
            // the boss on its stands (its animations' events land on it)
            textures.DesmondPrefab.GetComponent<WDesmond>().instanceDesmondCharacter = Host.Prefab("DesmondCharacter", typeof(WDesmondCahracter));
            // the Shockwave and Superstorm booster balls
            textures.booster3BallPrefab = Host.Prefab("BombBall", typeof(WBooster3Bomb));
            textures.LightningBall = Host.Prefab("LightningBall", typeof(WBooster1Ball));
            // a frozen ball's ice, one look per layer (1 to 4), and the six looks of a flower
            textures.frozenBallSprites = Sprites(4);
            textures.flowerSprites = Sprites(6);
        },
        // the ball prefab, and the scene object that the balls go under
        [typeof(WMain)] = c =>
        {
            ((WMain)c).ballPrefab = Ball();
            ((WMain)c).BallsRoot = new GameObject("BallsRoot");
            // the level's background in the scene (the Shockwave's blast stays on it)
            ((WMain)c).Background = new GameObject("Background");
        },
        [typeof(WQuests)] = c =>
        {
            var quests = (WQuests)c;
            quests.spriteBalls = Sprites(26).ToList();
            quests.spriteRewards = Sprites(6).ToList();
            quests.avatarImages = Sprites(4);
        },
        // the garden: the looks of each element (blocks of 21), five reward pins, the upgrade effect (it flies to the pin), the
        // three tutorials (hidden until started) and the ten elements, each with its name; the portal tutorial points at
        // element 0 (the portal) and the first-stars tutorial at element 7 (the path, which the first-stars potions build)
        [typeof(WSceneGarden)] = c =>
        {
            var garden = (WSceneGarden)c;
            garden.upgradeObjects = Enumerable.Range(0, 210).Select(i => Host.Prefab("Upgrade" + i)).ToList();
            garden.rewardPins = Enumerable.Range(0, 5).Select(i => Child(garden, "RewardPin" + i)).ToArray();
            garden.upgradeFX = Host.Prefab("UpgradeFX", typeof(WGardenUpgradeFX));
            GameObject Tutorial(string name)
            {
                GameObject tutorial = Child(garden, name);
                tutorial.AddComponent<WGardenTutorial>();
                tutorial.SetActive(false);
                return tutorial;
            }
            garden.tutorialObject = Tutorial("PortalTutorial");
            garden.tutorialObject2 = Tutorial("RewardTutorial");
            garden.tutorialObject3 = Tutorial("UpgradeTutorial");
            GameObject content = Child(garden, "GardenContent");
            garden.gardenElements = new[] { "portal", "rock", "baloon", "mushroom", "tree", "lamp", "fountain", "path", "flower", "house" }.Select(name =>
            {
                var element = new GameObject(name).AddComponent<WGardenElement>();
                element.transform.SetParent(content.transform);
                element.elementName = name;
                // the upgrade, timer (quick finish) and finish buttons show with the element's start root; the last two
                // only once an upgrade runs or is done
                element.startRoot = Child(element, "StartRoot");
                element.upgrade = Child(element.startRoot.transform, "Upgrade").AddComponent<UnityEngine.UI.Button>();
                element.timerRoot = Child(element.startRoot.transform, "Timer").AddComponent<UnityEngine.UI.Button>();
                element.finishRoot = Child(element.startRoot.transform, "Finish").AddComponent<UnityEngine.UI.Button>();
                element.timerRoot.gameObject.SetActive(false);
                element.finishRoot.gameObject.SetActive(false);
                return element;
            }).ToList();
        },
        // a picture of each look of each garden element (blocks of 21); the looks' options go in the popup, and its Start
        // button shows once a look is picked
        [typeof(WPopupGardenUpgrade)] = c =>
        {
            var popup = (WPopupGardenUpgrade)c;
            popup.upgradeImages = Sprites(210).ToList();
            popup.optionsRoot = Child(popup, "Options");
            popup.startUpgrade = Child(popup, "startUpgrade").AddComponent<UnityEngine.UI.Button>();
            popup.startUpgrade.gameObject.SetActive(false);
        },
        // the pay and ad buttons, in the root that shows only at no lives
        [typeof(WPopupMoreLives)] = c =>
        {
            var popup = (WPopupMoreLives)c;
            popup.adBuyRoot = Child(popup, "AdBuy");
            popup.adBuyRoot.SetActive(false);
            popup.payButton = Child(popup.adBuyRoot.transform, "payButton").AddComponent<UnityEngine.UI.Button>();
            popup.watchAdButton = Child(popup.adBuyRoot.transform, "watchAdButton").AddComponent<UnityEngine.UI.Button>();
        },
        // the pay button (its price on its third child), in the popup
        [typeof(WPopupLevelRewind)] = c => ((WPopupLevelRewind)c).payPopupButton = Child(c, "payPopupButton").AddComponent<UnityEngine.UI.Button>(),
        // the chest's rewards show inside the popup
        [typeof(WPopupGardenReward)] = c => ((WPopupGardenReward)c).rootRewards = Child(c, "Rewards"),
        // three quest cards in the popup: the quest (title, progress, reward, Go and Swap) or the countdown to its start
        [typeof(WPopupQuests)] = c => ((WPopupQuests)c).questsFields = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject card = Child(c, "Quest" + i);
            var quest = card.AddComponent<WQuestPrefab>();
            quest.questRoot = Child(quest, "QuestRoot");
            quest.timerRoot = Child(quest, "TimerRoot");
            UnityEngine.UI.Text Text(GameObject root, string name) => Child(root.transform, name).AddComponent<UnityEngine.UI.Text>();
            quest.title = Text(quest.questRoot, "Title");
            quest.completedCount = Text(quest.questRoot, "CompletedCount");
            quest.rewardAmount = Text(quest.questRoot, "RewardAmount");
            quest.go = Child(quest.questRoot.transform, "Go").AddComponent<UnityEngine.UI.Button>();
            quest.swap = Child(quest.questRoot.transform, "Swap").AddComponent<UnityEngine.UI.Button>();
            quest.timer = Text(quest.timerRoot, "Timer");
            return card;
        }).ToArray(),
        [typeof(WAudioMusic)] = c =>
        {
            var music = (WAudioMusic)c;
            music.clipIntros = Assets<AudioClip>("intro", 3);
            music.clipLoops = Assets<AudioClip>("loop", 3);
        },
    };

    static GameObject Child(Component parent, string name)
    {
        GameObject child = Host.Prefab(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>A chapter card: its name, levels and progress, and the button that enters it.</summary>
    static GameObject ChapterCard(string name)
    {
        GameObject card = Host.Prefab(name, typeof(WChapter));
        var chapter = card.GetComponent<WChapter>();
        chapter.chapterName = Child(chapter, "Name").AddComponent<UnityEngine.UI.Text>();
        chapter.chapterLevels = Child(chapter, "Levels").AddComponent<UnityEngine.UI.Text>();
        chapter.chapterProgress = Child(chapter, "Progress").AddComponent<UnityEngine.UI.Text>();
        chapter.chapterenterButton = Child(chapter, "Enter").AddComponent<UnityEngine.UI.Button>();
        return card;
    }

    static GameObject HighScore(string name)
    {
        GameObject entry = Host.Prefab(name, typeof(WFriendHighScore));
        var score = entry.GetComponent<WFriendHighScore>();
        score.medals = Enumerable.Range(1, 4).Select(i => Child(score, "Medal" + i)).ToArray();
        score.playerName = Child(score, "Name").AddComponent<UnityEngine.UI.Text>();
        score.score = Child(score, "Score").AddComponent<UnityEngine.UI.Text>();
        return entry;
    }

    /// <summary>
    /// The ball prefab, whole (special effects are added to a ball as children at run time, and the pool looks for
    /// them): its texture, shadow and effect sprites; the dragonfly, firefly and mine sprites start hidden.
    /// </summary>
    static GameObject Ball()
    {
        GameObject ball = Host.CompletePrefab("Ball", typeof(WBall));
        var b = ball.GetComponent<WBall>();
        GameObject Part(string name, bool active, params Type[] components)
        {
            GameObject part = Host.CompletePrefab(name, components);
            part.transform.SetParent(ball.transform);
            part.SetActive(active);
            return part;
        }
        b.ballRollTexture = Part("RollTexture", true, typeof(MeshRenderer));
        b.ballShadowTexture = Part("Shadow", true, typeof(SpriteRenderer));
        b.powerUpSprite = Part("PowerUp", true, typeof(SpriteRenderer));
        b.specialBallSprite = Part("Special", true, typeof(SpriteRenderer));
        b.dragonflySprite = Part("Dragonfly", false);
        b.fireflySprite = Part("Firefly", false);
        b.mineSpritesRoot = Part("MineSprites", false);
        b.defaultActive = new GameObject[0];
        return ball;
    }

    static Sprite[] Sprites(int count) => Assets<Sprite>("sprite", count);

    static T[] Assets<T>(string name, int count) where T : UnityEngine.Object, new() =>
        Enumerable.Range(0, count).Select(i => new T { name = name + i }).ToArray();

    public static void Register()
    {
        // the garden upgrade popup's animation of its Start button shows it
        Host.AnimationPlayed = (animator, state) =>
        {
            if (state == "StartUpgradeButton_in")
                animator.GetComponent<WPopupGardenUpgrade>().startUpgrade.gameObject.SetActive(true);
        };
        foreach (var scene in Scenes)
            Host.RegisterScene(scene.Key, () => Build(scene.Value));
        RegisterMapParts();
    }

    /// <summary>
    /// The five map-part prefabs (Resources MapParts/Addons/MapAddons1-5) hold what WSceneMap finds by tag: a pin
    /// per level of the part ("LevelButton", a 9-letter prefix and the level) and the switches to the parts before
    /// and after ("SwitchButton", a 7-letter prefix and the part it loads).
    /// </summary>
    static void RegisterMapParts()
    {
        for (int part = 1; part <= 5; part++)
        {
            GameObject addons = Host.Prefab("MapAddons" + part);
            for (int level = WGameSettings.mapLevelParts[part - 1] + 1; level <= WGameSettings.mapLevelParts[part]; level++)
                AddButton(addons, "LevelBtn_" + level, "LevelButton").interactable = false; // locked until the map opens it
            if (part > 1)
                AddButton(addons, "Switch_" + (part - 1), "SwitchButton");
            AddButton(addons, "Switch_" + (part + 1), "SwitchButton");
            Host.RegisterResource("MapParts/Addons/MapAddons" + part, addons);
        }
    }

    static UnityEngine.UI.Button AddButton(GameObject parent, string name, string tag)
    {
        GameObject button = Host.Prefab(name, typeof(UnityEngine.UI.Button));
        button.tag = tag;
        button.transform.SetParent(parent.transform);
        return button.GetComponent<UnityEngine.UI.Button>();
    }

    static void Build(Type[][] objects)
    {
        foreach (Type[] scripts in objects)
        {
            GameObject go = new GameObject(scripts[0].Name);
            foreach (Type script in scripts)
            {
                Component component = go.AddComponent(script);
                if (component is WSingletonePopupController controller)
                    SetPopupPrefabs(controller);
                if (Inspector.TryGetValue(script, out Action<Component> set))
                    set(component);
            }
        }
    }

    /// <summary>Each popupX field gets a prefab holding its WPopupX class.</summary>
    static void SetPopupPrefabs(WSingletonePopupController controller)
    {
        foreach (var field in typeof(WSingletonePopupController).GetFields().Where(f => f.FieldType == typeof(GameObject) && f.Name.StartsWith("popup")))
        {
            string name = char.ToUpper(field.Name[0]) + field.Name.Substring(1);
            Type popup = typeof(WPopup).Assembly.GetType("W" + name);
            GameObject prefab = Host.Prefab(name, popup);
            if (Inspector.TryGetValue(popup, out Action<Component> set))
                set(prefab.GetComponent<WPopup>());
            field.SetValue(controller, prefab);
        }
    }
}
