// The host's side of the engine stand-in (no Unity counterpart): what the Unity player does around the game's code.
// The start program and the tests register the scenes, start, run frames, feed input and read the log through it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        static string resourcesPath;

        // Application.persistentDataPath; PlayerPrefs.json lives there
        public static string DataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");

        // the folder that Resources.Load reads: by default the first "Resources" next to a "src" folder, looking up
        // from the program's folder and from the current folder
        public static string ResourcesPath
        {
            get
            {
                if (resourcesPath == null)
                    resourcesPath = FindResources(AppContext.BaseDirectory) ?? FindResources(Directory.GetCurrentDirectory());
                return resourcesPath;
            }
            set { resourcesPath = value; }
        }

        static string FindResources(string start)
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && Directory.Exists(Path.Combine(d.FullName, "src")))
                    return Path.Combine(d.FullName, "Resources");
            return null;
        }

        // where Debug output goes, one call per message
        public static Action<string> Log { get; set; } = Console.WriteLine;

        // what a played animation state does to the scene besides drawing (the clips are art, not here), as the host gives it
        public static Action<Animator, string> AnimationPlayed { get; set; }

        // set by Application.Quit()
        public static bool QuitRequested { get; internal set; }

        public static string CurrentScene { get { return Engine.currentScene; } }

        // `build` makes the scene's objects (new GameObject, AddComponent, inspector values by assignment); no
        // callbacks run while it does. Then the engine adds a "Main Camera", marks the objects as placeholders, gives
        // their scripts the inspector defaults and calls Awake and OnEnable object by object.
        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes[name] = build;
        }

        // an asset (prefab) placeholder holding these components; it gets callbacks only once instantiated
        public static GameObject Prefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, true);
            foreach (Type type in components)
                Engine.NewComponent(go, type);
            go.placeholder = true;
            return go;
        }

        // a prefab that the host builds whole: unlike a placeholder it gets no blank component or child when asked for
        // one it does not hold, and its scripts' fields keep what the host sets
        public static GameObject CompletePrefab(string name, params Type[] components)
        {
            GameObject go = Prefab(name, components);
            go.placeholder = false;
            return go;
        }

        // prefab content that the game loads from Resources and that is not in the project (as Prefab makes it)
        public static void RegisterResource(string path, Object asset)
        {
            Resources.Register(path, asset);
        }

        // loads the first scene now
        public static void Start(string firstScene)
        {
            Engine.LoadScene(firstScene);
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        // screen point in pixels, origin bottom left
        public static void SetPointer(float x, float y)
        {
            Input.pendingPosition = new Vector3(x, y, 0f);
        }

        public static void PointerDown() { Input.pendingDown = true; }

        public static void PointerUp() { Input.pendingUp = true; }

        public static void PressKey(KeyCode k) { Input.pendingKeys.Add(k); }

        public static void SetScreen(int w, int h)
        {
            Screen.w = w;
            Screen.h = h;
            Input.orientation = w < h ? DeviceOrientation.Portrait : DeviceOrientation.LandscapeLeft;
        }

        // calls that method (with the argument when it takes one) on every live active script
        public static void SendToAll(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in LiveScripts())
                Engine.Send(mb, message, arg);
        }

        // OnApplicationQuit to every live script, then PlayerPrefs are written
        public static void Quit()
        {
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static IEnumerable<MonoBehaviour> LiveScripts()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in Engine.scripts)
                if (!mb.destroyed && mb.gameObject.IsLive && mb.gameObject.activeInHierarchy)
                    live.Add(mb);
            return live;
        }
    }
}
