// Replacement of the InControl input library, written from the game's callers: what a Key is called and whether
// it is held, read from the engine stand-in's Input.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// One keyboard key: its Key value, a readable name and whether it is held this frame.
    /// KeyList holds every key, with Key.None first.
    /// </summary>
    public struct KeyInfo
    {
        private readonly Key key;
        private readonly string name;
        private readonly KeyCode[] keyCodes;

        private static Dictionary<Key, KeyInfo> keyTable;

        public KeyInfo(Key key, string name, params KeyCode[] key_codes)
        {
            this.key = key;
            this.name = name;
            this.keyCodes = key_codes;
        }

        public Key Key
        {
            get { return this.key; }
        }

        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// True while any of the key's KeyCodes is held (either side, for Shift, Alt, Command and
        /// Control). Key.None is never pressed.
        /// </summary>
        public bool IsPressed
        {
            get
            {
                if (this.keyCodes == null)
                {
                    return false;
                }
                for (int i = 0; i < this.keyCodes.Length; i++)
                {
                    if (Input.GetKey(this.keyCodes[i]))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The KeyInfo of a key; Key.None's for a value that is not in KeyList.
        /// </summary>
        public static KeyInfo Of(Key key)
        {
            if (keyTable == null)
            {
                Dictionary<Key, KeyInfo> table = new Dictionary<Key, KeyInfo>();
                foreach (KeyInfo key_info in KeyList)
                {
                    table[key_info.Key] = key_info;
                }
                keyTable = table;
            }
            KeyInfo found;
            if (keyTable.TryGetValue(key, out found))
            {
                return found;
            }
            return KeyList[0];
        }

        public static readonly KeyInfo[] KeyList = new KeyInfo[]
        {
            new KeyInfo(Key.None, "None"),
            new KeyInfo(Key.Shift, "Shift", KeyCode.LeftShift, KeyCode.RightShift),
            new KeyInfo(Key.Alt, "Alt", KeyCode.LeftAlt, KeyCode.RightAlt),
            new KeyInfo(Key.Command, "Command", KeyCode.LeftCommand, KeyCode.RightCommand),
            new KeyInfo(Key.Control, "Control", KeyCode.LeftControl, KeyCode.RightControl),
            new KeyInfo(Key.LeftShift, "Left Shift", KeyCode.LeftShift),
            new KeyInfo(Key.LeftAlt, "Left Alt", KeyCode.LeftAlt),
            new KeyInfo(Key.LeftCommand, "Left Command", KeyCode.LeftCommand),
            new KeyInfo(Key.LeftControl, "Left Control", KeyCode.LeftControl),
            new KeyInfo(Key.RightShift, "Right Shift", KeyCode.RightShift),
            new KeyInfo(Key.RightAlt, "Right Alt", KeyCode.RightAlt),
            new KeyInfo(Key.RightCommand, "Right Command", KeyCode.RightCommand),
            new KeyInfo(Key.RightControl, "Right Control", KeyCode.RightControl),
            new KeyInfo(Key.Escape, "Escape", KeyCode.Escape),
            new KeyInfo(Key.F1, "F1", KeyCode.F1),
            new KeyInfo(Key.F2, "F2", KeyCode.F2),
            new KeyInfo(Key.F3, "F3", KeyCode.F3),
            new KeyInfo(Key.F4, "F4", KeyCode.F4),
            new KeyInfo(Key.F5, "F5", KeyCode.F5),
            new KeyInfo(Key.F6, "F6", KeyCode.F6),
            new KeyInfo(Key.F7, "F7", KeyCode.F7),
            new KeyInfo(Key.F8, "F8", KeyCode.F8),
            new KeyInfo(Key.F9, "F9", KeyCode.F9),
            new KeyInfo(Key.F10, "F10", KeyCode.F10),
            new KeyInfo(Key.F11, "F11", KeyCode.F11),
            new KeyInfo(Key.F12, "F12", KeyCode.F12),
            new KeyInfo(Key.Key0, "0", KeyCode.Alpha0),
            new KeyInfo(Key.Key1, "1", KeyCode.Alpha1),
            new KeyInfo(Key.Key2, "2", KeyCode.Alpha2),
            new KeyInfo(Key.Key3, "3", KeyCode.Alpha3),
            new KeyInfo(Key.Key4, "4", KeyCode.Alpha4),
            new KeyInfo(Key.Key5, "5", KeyCode.Alpha5),
            new KeyInfo(Key.Key6, "6", KeyCode.Alpha6),
            new KeyInfo(Key.Key7, "7", KeyCode.Alpha7),
            new KeyInfo(Key.Key8, "8", KeyCode.Alpha8),
            new KeyInfo(Key.Key9, "9", KeyCode.Alpha9),
            new KeyInfo(Key.A, "A", KeyCode.A),
            new KeyInfo(Key.B, "B", KeyCode.B),
            new KeyInfo(Key.C, "C", KeyCode.C),
            new KeyInfo(Key.D, "D", KeyCode.D),
            new KeyInfo(Key.E, "E", KeyCode.E),
            new KeyInfo(Key.F, "F", KeyCode.F),
            new KeyInfo(Key.G, "G", KeyCode.G),
            new KeyInfo(Key.H, "H", KeyCode.H),
            new KeyInfo(Key.I, "I", KeyCode.I),
            new KeyInfo(Key.J, "J", KeyCode.J),
            new KeyInfo(Key.K, "K", KeyCode.K),
            new KeyInfo(Key.L, "L", KeyCode.L),
            new KeyInfo(Key.M, "M", KeyCode.M),
            new KeyInfo(Key.N, "N", KeyCode.N),
            new KeyInfo(Key.O, "O", KeyCode.O),
            new KeyInfo(Key.P, "P", KeyCode.P),
            new KeyInfo(Key.Q, "Q", KeyCode.Q),
            new KeyInfo(Key.R, "R", KeyCode.R),
            new KeyInfo(Key.S, "S", KeyCode.S),
            new KeyInfo(Key.T, "T", KeyCode.T),
            new KeyInfo(Key.U, "U", KeyCode.U),
            new KeyInfo(Key.V, "V", KeyCode.V),
            new KeyInfo(Key.W, "W", KeyCode.W),
            new KeyInfo(Key.X, "X", KeyCode.X),
            new KeyInfo(Key.Y, "Y", KeyCode.Y),
            new KeyInfo(Key.Z, "Z", KeyCode.Z),
            new KeyInfo(Key.Backquote, "`", KeyCode.BackQuote),
            new KeyInfo(Key.Minus, "-", KeyCode.Minus),
            new KeyInfo(Key.Equals, "=", KeyCode.Equals),
            new KeyInfo(Key.Backspace, "Backspace", KeyCode.Backspace),
            new KeyInfo(Key.Tab, "Tab", KeyCode.Tab),
            new KeyInfo(Key.LeftBracket, "[", KeyCode.LeftBracket),
            new KeyInfo(Key.RightBracket, "]", KeyCode.RightBracket),
            new KeyInfo(Key.Backslash, "\\", KeyCode.Backslash),
            new KeyInfo(Key.Semicolon, ";", KeyCode.Semicolon),
            new KeyInfo(Key.Quote, "'", KeyCode.Quote),
            new KeyInfo(Key.Return, "Return", KeyCode.Return),
            new KeyInfo(Key.Comma, ",", KeyCode.Comma),
            new KeyInfo(Key.Period, ".", KeyCode.Period),
            new KeyInfo(Key.Slash, "/", KeyCode.Slash),
            new KeyInfo(Key.Space, "Space", KeyCode.Space),
            new KeyInfo(Key.Insert, "Insert", KeyCode.Insert),
            new KeyInfo(Key.Delete, "Delete", KeyCode.Delete),
            new KeyInfo(Key.Home, "Home", KeyCode.Home),
            new KeyInfo(Key.End, "End", KeyCode.End),
            new KeyInfo(Key.PageUp, "Page Up", KeyCode.PageUp),
            new KeyInfo(Key.PageDown, "Page Down", KeyCode.PageDown),
            new KeyInfo(Key.LeftArrow, "Left Arrow", KeyCode.LeftArrow),
            new KeyInfo(Key.RightArrow, "Right Arrow", KeyCode.RightArrow),
            new KeyInfo(Key.UpArrow, "Up Arrow", KeyCode.UpArrow),
            new KeyInfo(Key.DownArrow, "Down Arrow", KeyCode.DownArrow),
            new KeyInfo(Key.Pad0, "Pad 0", KeyCode.Keypad0),
            new KeyInfo(Key.Pad1, "Pad 1", KeyCode.Keypad1),
            new KeyInfo(Key.Pad2, "Pad 2", KeyCode.Keypad2),
            new KeyInfo(Key.Pad3, "Pad 3", KeyCode.Keypad3),
            new KeyInfo(Key.Pad4, "Pad 4", KeyCode.Keypad4),
            new KeyInfo(Key.Pad5, "Pad 5", KeyCode.Keypad5),
            new KeyInfo(Key.Pad6, "Pad 6", KeyCode.Keypad6),
            new KeyInfo(Key.Pad7, "Pad 7", KeyCode.Keypad7),
            new KeyInfo(Key.Pad8, "Pad 8", KeyCode.Keypad8),
            new KeyInfo(Key.Pad9, "Pad 9", KeyCode.Keypad9),
            new KeyInfo(Key.Numlock, "Numlock", KeyCode.Numlock),
            new KeyInfo(Key.PadDivide, "Pad Divide", KeyCode.KeypadDivide),
            new KeyInfo(Key.PadMultiply, "Pad Multiply", KeyCode.KeypadMultiply),
            new KeyInfo(Key.PadMinus, "Pad Minus", KeyCode.KeypadMinus),
            new KeyInfo(Key.PadPlus, "Pad Plus", KeyCode.KeypadPlus),
            new KeyInfo(Key.PadEnter, "Pad Enter", KeyCode.KeypadEnter),
            new KeyInfo(Key.PadPeriod, "Pad Period", KeyCode.KeypadPeriod),
            new KeyInfo(Key.PadEquals, "Pad Equals", KeyCode.KeypadEquals),
            new KeyInfo(Key.Clear, "Clear", KeyCode.Clear),
            new KeyInfo(Key.F13, "F13", KeyCode.F13),
            new KeyInfo(Key.F14, "F14", KeyCode.F14),
            new KeyInfo(Key.F15, "F15", KeyCode.F15),
            new KeyInfo(Key.AltGr, "Alt Gr", KeyCode.AltGr),
            new KeyInfo(Key.CapsLock, "Caps Lock", KeyCode.CapsLock),
            new KeyInfo(Key.ScrollLock, "Scroll Lock", KeyCode.ScrollLock),
            new KeyInfo(Key.Pause, "Pause", KeyCode.Pause),
        };
    }
}
