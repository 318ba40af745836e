// Stand-in for Unity's Input (keys, mouse, scroll axis, touches: set by the host for each frame, see
// Host.PressKey and the rest) and for TouchScreenKeyboard (the terminal is the keyboard).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha8, Alpha9,
        E, F, G, L, M, N, P, R, T, U, W, Y
    }

    public enum TouchPhase
    {
        Began,
        Moved
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        internal static Vector3 mouse;
        internal static float scroll;
        internal static Touch[] touches = new Touch[0];
        internal static bool touchesGiven;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && mouseUp[button]; }
        public static Vector3 mousePosition { get { return mouse; } }
        public static int touchCount { get { return touches.Length; } }
        public static bool touchSupported { get { return touchesGiven; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        /// <summary>
        /// Any axis name but the scroll wheel gives 0 here, unlike Unity, which reads the named
        /// axis from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0f;
    }

    public enum TouchScreenKeyboardType
    {
        Default
    }

    // The on-screen keyboard: the first time it is asked whether it is done, it reads one line from the terminal.
    public class TouchScreenKeyboard
    {
        string typed;
        bool read;

        /// <summary>
        /// Only the starting text is kept; the type, autocorrection, multiline, secure, alert and
        /// placeholder arguments are ignored here, unlike Unity, which hands them to the on-screen
        /// keyboard.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) => new TouchScreenKeyboard { typed = text ?? "" };

        void Read()
        {
            if (read) return;
            read = true;
            string line = Console.In.ReadLine();
            if (line != null) typed = line;
        }

        public bool done
        {
            get
            {
                Read();
                return true;
            }
        }

        public string text
        {
            get
            {
                Read();
                return typed;
            }
        }
    }
}
