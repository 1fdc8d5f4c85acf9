// Stand-in for Unity's Input and KeyCode (no Unity here). It keeps the keys that the host and the
// tests press and release, and the characters typed; a change counts from the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291,
        F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool press)> queued = new List<(KeyCode, bool)>();
        static string typed = "";
        static string queuedChars = "";

        internal static void Clear()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            queued.Clear();
            typed = queuedChars = "";
        }

        // A key that types a printable character types it, a letter in lower case.
        internal static void Queue(KeyCode key, bool press)
        {
            queued.Add((key, press));
            if (press && (int)key >= 32 && (int)key < 127)
            {
                QueueChar((char)key);
            }
        }

        internal static void QueueChar(char c)
        {
            queuedChars += c;
        }

        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            foreach ((KeyCode key, bool press) in queued)
            {
                if (press && held.Add(key))
                {
                    down.Add(key);
                }
                else if (!press && held.Remove(key))
                {
                    up.Add(key);
                }
            }
            queued.Clear();
            typed = queuedChars;
            queuedChars = "";
        }

        /// <summary>
        /// This enum leaves out codes that Unity defines, such as the joystick buttons. Asking for
        /// one of those throws here, where Unity would return a bool.
        /// </summary>
        static KeyCode Valid(KeyCode key)
        {
            if (!Enum.IsDefined(typeof(KeyCode), key))
            {
                throw new ArgumentException("Invalid KeyCode enum value: " + (int)key);
            }
            return key;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(Valid(key));
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(Valid(key));
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(Valid(key));
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        // A typed character is a key that went down, even one that no KeyCode names.
        public static bool anyKeyDown
        {
            get { return down.Count > 0 || typed.Length > 0; }
        }

        public static string inputString
        {
            get { return typed; }
        }
    }
}
