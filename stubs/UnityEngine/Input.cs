// Stand-in for Unity's Input: reports what the start (or a test) feeds it for the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        KeypadEnter = 271
    }

    public static class Input
    {
        private static readonly List<Touch> Touches = new List<Touch>();
        private static readonly HashSet<int> ButtonsDown = new HashSet<int>();
        private static readonly HashSet<int> ButtonsHeld = new HashSet<int>();
        private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static int touchCount
        {
            get { return Touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return Touches[index];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return ButtonsDown.Contains(button);
        }

        public static bool GetMouseButton(int button)
        {
            return ButtonsHeld.Contains(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysDown.Contains(key);
        }

        /// <summary>Fed by the start: a press of a mouse button at a screen position for the next frame.</summary>
        public static void FeedMouseDown(int button, Vector3 position)
        {
            mousePosition = position;
            ButtonsDown.Add(button);
            ButtonsHeld.Add(button);
        }

        /// <summary>Fed by the start: a mouse button still held down (pressed on an earlier frame) for the next frame.</summary>
        public static void FeedMouseHeld(int button, Vector3 position)
        {
            mousePosition = position;
            ButtonsHeld.Add(button);
        }

        public static void FeedTouch(Touch touch)
        {
            Touches.Add(touch);
        }

        public static void FeedKeyDown(KeyCode key)
        {
            KeysDown.Add(key);
        }

        internal static void EndFrame()
        {
            Touches.Clear();
            ButtonsDown.Clear();
            ButtonsHeld.Clear();
            KeysDown.Clear();
        }
    }
}
