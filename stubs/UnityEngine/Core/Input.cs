// Engine stand-in: UnityEngine.Input over the keys that the host or a test presses through Headless.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> queuedPress = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> queuedRelease = new HashSet<KeyCode>();
        private static string queuedText = string.Empty;

        internal static Vector3 mousePositionValue;

        public static string inputString { get; private set; }

        public static Vector3 mousePosition
        {
            get { return mousePositionValue; }
        }

        public static Vector2 mouseScrollDelta
        {
            // Always zero in this stub, unlike Unity, which reports how far the scroll wheel moved
            // this frame.
            get { return Vector2.zero; }
        }

        public static bool mousePresent
        {
            get { return true; }
        }

        public static bool anyKey
        {
            get { return held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        public static string[] GetJoystickNames()
        {
            // Always empty here, whereas Unity lists the names of connected joysticks.
            return new string[0];
        }

        internal static void Press(KeyCode key)
        {
            queuedPress.Add(key);
            queuedRelease.Remove(key);
        }

        internal static void Release(KeyCode key)
        {
            queuedRelease.Add(key);
            queuedPress.Remove(key);
        }

        internal static void QueueText(string text)
        {
            queuedText += text;
        }

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode key in queuedPress)
            {
                if (held.Add(key))
                {
                    down.Add(key);
                }
            }
            foreach (KeyCode key in queuedRelease)
            {
                if (held.Remove(key))
                {
                    up.Add(key);
                }
            }
            queuedPress.Clear();
            queuedRelease.Clear();
            inputString = queuedText;
            queuedText = string.Empty;
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            queuedPress.Clear();
            queuedRelease.Clear();
            queuedText = string.Empty;
            inputString = string.Empty;
            mousePositionValue = Vector3.zero;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(KeyFromName(name));
        }

        /// <summary>
        /// A name that matches no KeyCode, once spaces are dropped and case is ignored, gives
        /// KeyCode.None, so the string overloads return false, unlike Unity, which throws an
        /// ArgumentException for an unknown key name.
        /// </summary>
        private static KeyCode KeyFromName(string name)
        {
            KeyCode key;
            if (System.Enum.TryParse(name.Replace(" ", string.Empty), true, out key))
            {
                return key;
            }
            return KeyCode.None;
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        /// <summary>
        /// These mappings are fixed here rather than read from the project's input settings, and an
        /// unlisted name falls back to a key-name lookup, whereas Unity throws for a button that is
        /// not set up.
        /// </summary>
        private static KeyCode[] ButtonKeys(string button_name)
        {
            switch (button_name)
            {
                case "Submit":
                    return new KeyCode[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 };
                case "Cancel":
                    return new KeyCode[] { KeyCode.Escape, KeyCode.JoystickButton1 };
                case "Fire1":
                    return new KeyCode[] { KeyCode.LeftControl, KeyCode.Mouse0 };
                case "Fire2":
                    return new KeyCode[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
                case "Fire3":
                    return new KeyCode[] { KeyCode.LeftShift, KeyCode.Mouse2 };
                case "Jump":
                    return new KeyCode[] { KeyCode.Space };
                default:
                    return new KeyCode[] { KeyFromName(button_name) };
            }
        }

        public static bool GetButton(string button_name)
        {
            foreach (KeyCode key in ButtonKeys(button_name))
            {
                if (GetKey(key))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetButtonDown(string button_name)
        {
            foreach (KeyCode key in ButtonKeys(button_name))
            {
                if (GetKeyDown(key))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetButtonUp(string button_name)
        {
            foreach (KeyCode key in ButtonKeys(button_name))
            {
                if (GetKeyUp(key))
                {
                    return true;
                }
            }
            return false;
        }

        public static float GetAxis(string axis_name)
        {
            // Returns the raw value, without the smoothing that Unity's GetAxis applies.
            return GetAxisRaw(axis_name);
        }

        public static float GetAxisRaw(string axis_name)
        {
            switch (axis_name)
            {
                case "Horizontal":
                    return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical":
                    return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                case "Interact1":
                    // The project's input axis for player 1's Interact: the bomb key (Space) or the pad's first button.
                    return GetKey(KeyCode.Space) || GetKey(KeyCode.JoystickButton0) ? 1f : 0f;
                default:
                    return 0f;
            }
        }
    }
}
