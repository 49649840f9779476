// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode (Unity engine, not served by any registry): no touch screen is attached;
// the mouse's left button is held and moved by the host's input (UnityEngine.StandIn.Mouse), and a key goes down in the frame
// after the host's input presses it (UnityEngine.StandIn.Keyboard).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Touch[] NoTouches = new Touch[0];

        public static int touchCount { get { return NoTouches.Length; } }

        /// <summary>The touch at index; there are none, so any index is out of range.</summary>
        public static Touch GetTouch(int index)
        {
            return NoTouches[index];
        }

        internal static Vector3 s_MousePosition;
        internal static bool s_MouseHeld;

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
        public static bool GetMouseButtonDown(int button) { return false; }

        // The frame in which each key last went down.
        internal static readonly Dictionary<KeyCode, int> s_KeyDownFrame = new Dictionary<KeyCode, int>();

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return s_KeyDownFrame.TryGetValue(key, out frame) && frame == Time.frameCount;
        }

        // With no device attached every axis (mouse wheel, sticks) rests at 0.
        public static float GetAxis(string axisName) { return 0f; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        F = 102,
        H = 104,
        J = 106,
        K = 107,
        L = 108,
        KeypadEnter = 271,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}

namespace UnityEngine.StandIn
{
    // The player's finger as the left mouse button, held at a screen point, moved and lifted by the host between frames.
    public static class Mouse
    {
        public static void Hold(Vector2 position)
        {
            Input.s_MousePosition = position;
            Input.s_MouseHeld = true;
        }

        public static void Release()
        {
            Input.s_MouseHeld = false;
        }
    }

    // The developer's keyboard, pressed by the host between frames.
    public static class Keyboard
    {
        public static void Press(KeyCode key)
        {
            Input.s_KeyDownFrame[key] = Time.frameCount + 1;
        }
    }
}
