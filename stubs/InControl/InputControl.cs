// Replacement of the InControl input library, written from the game's callers: one control of a device, whose raw
// value a test (or a platform layer) sets and the input update commits.
namespace InControl
{
    /// <summary>
    /// One control of an InputDevice. RawValue is what the device reports now; Value and the
    /// pressed states follow it on the next input update.
    /// </summary>
    public class InputControl : OneAxisInputControl
    {
        public InputControl(InputControlType target)
        {
            this.Target = target;
        }

        public InputControlType Target { get; private set; }

        /// <summary>
        /// The control's readable name, e.g. "Action1".
        /// </summary>
        public string Handle
        {
            get { return this.Target.ToString(); }
        }

        /// <summary>
        /// The value reported by the device, taken at the next input update.
        /// </summary>
        public float RawValue { get; set; }

        /// <summary>
        /// The raw value taken at the last input update.
        /// </summary>
        internal float RawValueCommitted { get; set; }
    }
}
