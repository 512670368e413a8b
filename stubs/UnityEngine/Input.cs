// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode: no device; plain state that a test may set (Input.touches, mousePosition, keysUp).
using System.Collections.Generic;

namespace UnityEngine
{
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
        Keypad0 = 256
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }

        public static Touch[] touches { get; set; } = new Touch[0];

        /// <summary>Keys reported as released by GetKeyUp.</summary>
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            touches = new Touch[0];
            keysUp.Clear();
        }
    }
}
