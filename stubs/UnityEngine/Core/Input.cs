// Stand-in for the Unity engine's input (UnityEngine.Input, Touch, TouchPhase, KeyCode, DeviceOrientation): the host
// moves and presses one pointer, which is mouse button 0 and touch 0 at once, and presses keys; what it did shows in
// the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        C = 99
    }

    public enum DeviceOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Vector3 pendingPosition;
        internal static bool pendingDown;
        internal static bool pendingUp;
        internal static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        internal static DeviceOrientation orientation = DeviceOrientation.LandscapeLeft;

        static Vector3 position;
        static Vector3 lastPosition;
        static bool held;
        static bool down;
        static bool up;
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        // what the host did since the last frame becomes this frame's input
        internal static void BeginFrame()
        {
            lastPosition = position;
            position = pendingPosition;
            down = pendingDown;
            // a release asked for in the same frame as the press waits for the next frame
            up = pendingUp && !pendingDown;
            pendingDown = false;
            pendingUp = pendingUp && !up;
            if (down) held = true;
            if (up) held = false;
            keys = new HashSet<KeyCode>(pendingKeys);
            pendingKeys.Clear();
        }

        public static Vector3 mousePosition { get { return position; } }

        // a phone: touches, no mouse (Unity still reports touch 0 as mouse button 0)
        public static bool mousePresent { get { return false; } }

        public static DeviceOrientation deviceOrientation { get { return orientation; } }

        public static int touchCount { get { return held || up ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            Touch t = new Touch();
            t.position = position;
            t.deltaPosition = position - lastPosition;
            if (down) t.phase = TouchPhase.Began;
            else if (up) t.phase = TouchPhase.Ended;
            else t.phase = position == lastPosition ? TouchPhase.Stationary : TouchPhase.Moved;
            return t;
        }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        public static bool GetMouseButton(int button) { return button == 0 && (held || up); }

        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        // the input manager's default axes: mouse movement times 0.1; there is no wheel
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X") return (position.x - lastPosition.x) * 0.1f;
            if (axisName == "Mouse ScrollWheel") return 0f;
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
    }
}
