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
            new[] { typeof(WSingletoneAudioController) }, new[] { typeof(WAudioSound) },
            new[] { typeof(WAudioMusic) }, new[] { typeof(WAudioVoiceOver) }, new[] { typeof(WDialogueManager) },
            new[] { typeof(WQuests) }, new[] { typeof(WSingletoneNotifications) }, new[] { typeof(WSingletoneFocusChange) },
        },
        ["ScenePlay"] = new[] { new[] { typeof(EventSystem) }, new[] { typeof(WScenePlay) } },
        ["SceneMap"] = new[]
        {
            new[] { typeof(EventSystem) }, new[] { typeof(WSceneMap) }, new[] { typeof(WSceneControllerMap) }, new[] { typeof(WPlayerAvatar) },
            new[] { typeof(WScrollViewOnDrag) }, new[] { typeof(WPointerListener) },
        },
        ["SceneGame"] = new[]
        {
            new[] { typeof(EventSystem) }, new[] { typeof(WSceneGame) }, new[] { typeof(WSceneControllerGame) }, new[] { typeof(WMain), typeof(WLevelTimer) },
            new[] { typeof(WMetaData) }, new[] { typeof(WHUD) }, new[] { typeof(WShooter) }, new[] { typeof(WShooterInput) },
            new[] { typeof(WShooterTouchReplace) }, new[] { typeof(WTextureResources) }, new[] { typeof(WTutorialManager) },
            new[] { typeof(WCamera) }, new[] { typeof(WScreenOrientation) }, new[] { typeof(WHighlighterLineShooter) },
        },
        ["SceneGarden"] = new[]
        {
            new[] { typeof(EventSystem) }, new[] { typeof(WSceneGarden) }, new[] { typeof(WGardenSceneZoom) }, new[] { typeof(WGardenScroll) },
            new[] { typeof(WGardenUpgradeFX) }, new[] { typeof(WGardenTutorial) },
        },
    };

    /// <summary>Inspector values without which a job cannot run (art is blank).</summary>
    static readonly Dictionary<Type, Action<Component>> Inspector = new Dictionary<Type, Action<Component>>
    {
        [typeof(WQuests)] = c =>
        {
            var quests = (WQuests)c;
            quests.spriteBalls = Sprites(26).ToList();
            quests.spriteRewards = Sprites(6).ToList();
            quests.avatarImages = Sprites(4);
        },
        [typeof(WAudioMusic)] = c =>
        {
            var music = (WAudioMusic)c;
            music.clipIntros = Assets<AudioClip>("intro", 3);
            music.clipLoops = Assets<AudioClip>("loop", 3);
        },
    };

    static Sprite[] Sprites(int count) => Assets<Sprite>("sprite", count);

    static T[] Assets<T>(string name, int count) where T : UnityEngine.Object, new() =>
        Enumerable.Range(0, count).Select(i => new T { name = name + i }).ToArray();

    public static void Register()
    {
        foreach (var scene in Scenes)
            Host.RegisterScene(scene.Key, () => Build(scene.Value));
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
            field.SetValue(controller, Host.Prefab(name, typeof(WPopup).Assembly.GetType("W" + name)));
        }
    }
}
