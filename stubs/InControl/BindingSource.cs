// Replacement of the InControl input library, written from the game's callers: the base of everything an action
// can be bound to. The game's ArcadeButton overrides each abstract member.
using System;
using System.IO;

namespace InControl
{
    /// <summary>
    /// One source of input for a PlayerAction: a key combination, a device control, or a source of
    /// the game's own. GetValue and GetState read it for the action's device.
    /// </summary>
    public abstract class BindingSource : IEquatable<BindingSource>
    {
        /// <summary>
        /// Readable name of the key or control, e.g. "Space" or "Action1".
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Readable name of what the source is read from, e.g. "Keyboard".
        /// </summary>
        public abstract string DeviceName { get; }

        public abstract BindingSourceType BindingSourceType { get; }

        public abstract InputDeviceClass DeviceClass { get; }

        public abstract InputDeviceStyle DeviceStyle { get; }

        /// <summary>
        /// The source's value from 0 to 1; input_device is the bound action's device and may be
        /// InputDevice.Null.
        /// </summary>
        public abstract float GetValue(InputDevice input_device);

        /// <summary>
        /// Whether the source is held.
        /// </summary>
        public abstract bool GetState(InputDevice input_device);

        public abstract bool Equals(BindingSource other);

        /// <summary>
        /// Writes what Load needs to rebuild the source (PlayerActionSet.Save).
        /// </summary>
        internal abstract void Save(BinaryWriter writer);

        /// <summary>
        /// Reads back what Save wrote.
        /// </summary>
        internal abstract void Load(BinaryReader reader, UInt16 dataFormatVersion);

        /// <summary>
        /// The action this source is bound to, once added.
        /// </summary>
        public PlayerAction BoundTo { get; internal set; }

        public override bool Equals(object other)
        {
            return Equals(other as BindingSource);
        }

        public override int GetHashCode()
        {
            return (DeviceName + "/" + Name).GetHashCode();
        }

        public override string ToString()
        {
            return DeviceName + ": " + Name;
        }
    }
}
