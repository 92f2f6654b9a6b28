// Replacement of the InControl input library, written from the game's callers: a binding to a key, or to keys held
// together.
using System;
using System.IO;

namespace InControl
{
    /// <summary>
    /// Held while every one of its keys is held.
    /// </summary>
    public class KeyBindingSource : BindingSource
    {
        private Key[] keys;

        public KeyBindingSource(params Key[] keys)
        {
            this.keys = keys == null ? new Key[0] : (Key[])keys.Clone();
        }

        /// <summary>
        /// A copy of the keys held together.
        /// </summary>
        public Key[] Keys
        {
            get { return (Key[])this.keys.Clone(); }
        }

        /// <summary>
        /// The key names joined by " + ", e.g. "Left Shift + A".
        /// </summary>
        public override string Name
        {
            get
            {
                string[] names = new string[this.keys.Length];
                for (int i = 0; i < this.keys.Length; i++)
                {
                    names[i] = KeyInfo.Of(this.keys[i]).Name;
                }
                return string.Join(" + ", names);
            }
        }

        public override string DeviceName
        {
            get { return "Keyboard"; }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.KeyBindingSource; }
        }

        public override InputDeviceClass DeviceClass
        {
            get { return InputDeviceClass.Keyboard; }
        }

        public override InputDeviceStyle DeviceStyle
        {
            get { return InputDeviceStyle.Unknown; }
        }

        /// <summary>
        /// The device is not read: keys are the keyboard's. No keys, or Key.None, is never held.
        /// </summary>
        public override bool GetState(InputDevice input_device)
        {
            if (this.keys.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < this.keys.Length; i++)
            {
                if (!KeyInfo.Of(this.keys[i]).IsPressed)
                {
                    return false;
                }
            }
            return true;
        }

        public override float GetValue(InputDevice input_device)
        {
            return GetState(input_device) ? 1f : 0f;
        }

        /// <summary>
        /// Equal to a key binding of the same keys, in any order.
        /// </summary>
        public override bool Equals(BindingSource other)
        {
            KeyBindingSource key_binding = other as KeyBindingSource;
            if (key_binding == null || key_binding.keys.Length != this.keys.Length)
            {
                return false;
            }
            for (int i = 0; i < this.keys.Length; i++)
            {
                if (Array.IndexOf(key_binding.keys, this.keys[i]) < 0)
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 17;
            for (int i = 0; i < this.keys.Length; i++)
            {
                hash += (int)this.keys[i] * 31;
            }
            return hash;
        }

        internal override void Save(BinaryWriter writer)
        {
            writer.Write(this.keys.Length);
            for (int i = 0; i < this.keys.Length; i++)
            {
                writer.Write((int)this.keys[i]);
            }
        }

        internal override void Load(BinaryReader reader, UInt16 dataFormatVersion)
        {
            int count = reader.ReadInt32();
            this.keys = new Key[count];
            for (int i = 0; i < count; i++)
            {
                this.keys[i] = (Key)reader.ReadInt32();
            }
        }
    }
}
