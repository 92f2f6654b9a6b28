// Replacement of the InControl input library, written from the game's callers: a binding to a control of the
// action's device (a gamepad button, stick direction or trigger).
using System;
using System.IO;

namespace InControl
{
    /// <summary>
    /// Reads one control of whatever device the action is read from.
    /// </summary>
    public class DeviceBindingSource : BindingSource
    {
        public DeviceBindingSource(InputControlType control)
        {
            this.Control = control;
        }

        public InputControlType Control { get; private set; }

        public override string Name
        {
            get { return this.Control.ToString(); }
        }

        public override string DeviceName
        {
            get { return "Controller"; }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.DeviceBindingSource; }
        }

        public override InputDeviceClass DeviceClass
        {
            get { return InputDeviceClass.Controller; }
        }

        public override InputDeviceStyle DeviceStyle
        {
            get { return InputDeviceStyle.Unknown; }
        }

        /// <summary>
        /// The control's committed value; 0 without a device or on InputDevice.Null.
        /// </summary>
        public override float GetValue(InputDevice input_device)
        {
            if (input_device == null || ReferenceEquals(input_device, InputDevice.Null))
            {
                return 0f;
            }
            return input_device.GetControl(this.Control).Value;
        }

        public override bool GetState(InputDevice input_device)
        {
            return GetValue(input_device) >= OneAxisInputControl.StateThreshold;
        }

        public override bool Equals(BindingSource other)
        {
            DeviceBindingSource device_binding = other as DeviceBindingSource;
            return device_binding != null && device_binding.Control == this.Control;
        }

        public override int GetHashCode()
        {
            return (int)this.Control;
        }

        internal override void Save(BinaryWriter writer)
        {
            writer.Write((int)this.Control);
        }

        internal override void Load(BinaryReader reader, UInt16 dataFormatVersion)
        {
            this.Control = (InputControlType)reader.ReadInt32();
        }
    }
}
