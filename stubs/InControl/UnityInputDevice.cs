// Replacement of the InControl input library, written from the game's callers: a gamepad known to Unity by its
// joystick number, the kind the game expects off console.
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// A gamepad identified by its joystick number; a reconnected pad comes back as a new device
    /// with the same JoystickId.
    /// </summary>
    public class UnityInputDevice : InputDevice
    {
        public UnityInputDevice(int joystick_id) : this("Joystick " + joystick_id, joystick_id)
        {
        }

        public UnityInputDevice(string name, int joystick_id) : base(name)
        {
            this.JoystickId = joystick_id;
        }

        public int JoystickId { get; private set; }

        /// <summary>
        /// Not on Xbox One, where pads are XboxOneInputDevice.
        /// </summary>
        public override bool IsSupportedOnThisPlatform
        {
            get { return Application.platform != RuntimePlatform.XboxOne; }
        }
    }
}
