// Stand-in for the Unity engine's clock (UnityEngine.Time): simulated game time, 1/60 s per frame times timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static float frameDelta;
        internal static bool inFixed;

        // inside FixedUpdate deltaTime is the fixed step, as in Unity
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get { return (float)now; } }
        public static float timeScale { get; set; } = 1f;
    }
}
