// Replacement of the InControl input library, written from the game's callers: an Xbox One pad, identified by its
// controller id.
using UnityEngine;

namespace InControl
{
    public class XboxOneInputDevice : InputDevice
    {
        public XboxOneInputDevice(ulong controller_id) : base("Xbox One Controller " + controller_id)
        {
            this.ControllerId = controller_id;
            this.DeviceStyle = InputDeviceStyle.XboxOne;
        }

        public ulong ControllerId { get; private set; }

        /// <summary>
        /// Only on Xbox One.
        /// </summary>
        public override bool IsSupportedOnThisPlatform
        {
            get { return Application.platform == RuntimePlatform.XboxOne; }
        }
    }
}
