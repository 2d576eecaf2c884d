// Stand-in for the Unity engine's application (UnityEngine.Application, RuntimePlatform, SystemLanguage,
// NetworkReachability): an Android phone, English, on a local network; OpenURL is logged, Quit is told to the host.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        Android = 11,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Belarusian = 3,
        Danish = 8,
        Dutch = 9,
        English = 10,
        French = 14,
        German = 15,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Russian = 30,
        SerboCroatian = 31,
        Spanish = 34,
        Swedish = 35,
        Ukrainian = 38
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static bool dispatching;

        public static string persistentDataPath { get { return Host.DataPath; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// Fixed here, as is version below; Unity reads the application identifier and version from
        /// the player settings.
        /// </summary>
        public static string identifier { get { return "com.example.game"; } }
        public static string version { get { return "1.0"; } }

        public static void OpenURL(string url)
        {
            Host.Log("Application.OpenURL " + url);
        }

        public static void Quit()
        {
            Host.QuitRequested = true;
        }

        // a message logged by a handler is printed but not handed to the handlers again
        internal static void Dispatch(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null || dispatching) return;
            dispatching = true;
            try
            {
                handlers(condition, stackTrace, type);
            }
            catch (System.Exception ex)
            {
                Host.Log("[Exception] " + ex);
            }
            finally
            {
                dispatching = false;
            }
        }
    }
}
