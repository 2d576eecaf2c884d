// Stand-in for the Unity engine's screen (UnityEngine.Screen, ScreenOrientation): its size is set by the host,
// 1366 x 768 until then.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        AutoRotation = 5
    }

    public static class Screen
    {
        internal static int w = 1366;
        internal static int h = 768;

        public static int width { get { return w; } }
        public static int height { get { return h; } }

        // the density of a laptop screen of that size
        public static float dpi { get { return 96f; } }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.AutoRotation;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }
}
