// Replacement of the InControl input library, written from the game's callers: a gamepad whose control states a
// test sets (SetControlValue, SetControlState), attached and detached through InputManager.
using System;
using System.Collections.Generic;

namespace InControl
{
    /// <summary>
    /// A gamepad. Its controls take the values set with SetControlValue at each input update while
    /// it is attached (InputManager.AttachDevice). InputDevice.Null is the device of nobody: it
    /// never reads anything.
    /// </summary>
    public class InputDevice
    {
        /// <summary>
        /// Stands for "no device": every control reads 0 and it is never attached.
        /// </summary>
        public static readonly InputDevice Null = new InputDevice("None");

        private readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

        public InputDevice(string name)
        {
            this.Name = name;
            this.GUID = Guid.NewGuid();
            this.DeviceClass = InputDeviceClass.Controller;
            this.DeviceStyle = InputDeviceStyle.Unknown;
        }

        public string Name { get; protected set; }

        /// <summary>
        /// Identity of this device instance, new for each device object.
        /// </summary>
        public Guid GUID { get; protected set; }

        public InputDeviceClass DeviceClass { get; protected set; }

        public InputDeviceStyle DeviceStyle { get; protected set; }

        /// <summary>
        /// True from InputManager.AttachDevice until InputManager.DetachDevice.
        /// </summary>
        public bool IsAttached { get; internal set; }

        /// <summary>
        /// The input tick on which a control last changed, or on which the device was attached.
        /// </summary>
        public ulong LastChangeTick { get; internal set; }

        /// <summary>
        /// Whether the game may use the device on the current Application.platform. Always false
        /// for InputDevice.Null.
        /// </summary>
        public virtual bool IsSupportedOnThisPlatform
        {
            get { return !ReferenceEquals(this, Null); }
        }

        public bool IsActive
        {
            get { return ReferenceEquals(InputManager.ActiveDevice, this); }
        }

        /// <summary>
        /// Makes this the active device: the one that action sets without a device of their own
        /// read their device bindings from.
        /// </summary>
        public void RequestActivation()
        {
            InputManager.SetActiveDevice(this);
        }

        /// <summary>
        /// The control of the given type; InputDevice.Null's controls always read 0.
        /// </summary>
        public InputControl GetControl(InputControlType control_type)
        {
            InputControl control;
            if (!this.controls.TryGetValue(control_type, out control))
            {
                control = new InputControl(control_type);
                this.controls.Add(control_type, control);
            }
            return control;
        }

        /// <summary>
        /// Sets what the control reports, from 0 to 1; it is read at the next input update.
        /// </summary>
        public void SetControlValue(InputControlType control_type, float value)
        {
            if (ReferenceEquals(this, Null))
            {
                return;
            }
            GetControl(control_type).RawValue = value;
        }

        /// <summary>
        /// Holds (true) or lets go (false) a button; read at the next input update.
        /// </summary>
        public void SetControlState(InputControlType control_type, bool state)
        {
            SetControlValue(control_type, state ? 1f : 0f);
        }

        public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
        public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
        public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
        public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }
        public InputControl Command { get { return GetControl(InputControlType.Command); } }

        /// <summary>
        /// True when any control was pressed in this frame.
        /// </summary>
        public bool AnyButtonWasPressed
        {
            get
            {
                foreach (InputControl control in this.controls.Values)
                {
                    if (control.WasPressed)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Commits the reported values. Returns true when a control was newly pressed.
        /// </summary>
        internal bool Update(ulong tick, bool new_frame)
        {
            bool newly_pressed = false;
            foreach (InputControl control in this.controls.Values)
            {
                float previous = control.RawValueCommitted;
                control.Commit(control.RawValue, tick, new_frame);
                if (control.RawValue != previous)
                {
                    this.LastChangeTick = tick;
                    if (control.RawValue >= OneAxisInputControl.StateThreshold && previous < OneAxisInputControl.StateThreshold)
                    {
                        newly_pressed = true;
                    }
                }
                control.RawValueCommitted = control.RawValue;
            }
            return newly_pressed;
        }

        /// <summary>
        /// Lets go of every control, as when the device is unplugged.
        /// </summary>
        internal void ClearControls()
        {
            foreach (InputControl control in this.controls.Values)
            {
                control.RawValue = 0f;
                control.RawValueCommitted = 0f;
                control.ClearState();
            }
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
