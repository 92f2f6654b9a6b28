// Replacement of the InControl input library, written from the game's callers: the per-frame state of one value
// (a device control or a player action): held, pressed this frame, released this frame, value and last value.
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// One value from 0 to 1 (or -1 to 1), committed once per input update. It counts as pressed
    /// from StateThreshold on. The "last" state is the one of the previous frame, so updating more
    /// than once within a frame does not lose a press.
    /// </summary>
    public class OneAxisInputControl
    {
        public const float StateThreshold = 0.5f;

        private float value;
        private float lastValue;
        private bool state;
        private bool lastState;

        /// <summary>
        /// The input tick of the last commit.
        /// </summary>
        public ulong UpdateTick { get; private set; }

        /// <summary>
        /// The input tick on which the value last changed.
        /// </summary>
        public ulong LastChangeTick { get; private set; }

        public float Value
        {
            get { InputManager.UpdateIfStale(); return this.value; }
        }

        public float LastValue
        {
            get { InputManager.UpdateIfStale(); return this.lastValue; }
        }

        public bool State
        {
            get { InputManager.UpdateIfStale(); return this.state; }
        }

        public bool LastState
        {
            get { InputManager.UpdateIfStale(); return this.lastState; }
        }

        /// <summary>
        /// True while held.
        /// </summary>
        public bool IsPressed
        {
            get { return State; }
        }

        /// <summary>
        /// True only in the frame the press starts.
        /// </summary>
        public bool WasPressed
        {
            get { InputManager.UpdateIfStale(); return this.state && !this.lastState; }
        }

        /// <summary>
        /// True only in the frame the press ends.
        /// </summary>
        public bool WasReleased
        {
            get { InputManager.UpdateIfStale(); return !this.state && this.lastState; }
        }

        public bool HasChanged
        {
            get { InputManager.UpdateIfStale(); return this.value != this.lastValue; }
        }

        /// <summary>
        /// Takes a new value. On the first commit of a frame the previous value becomes the last
        /// value; later commits in the same frame only replace the current value.
        /// </summary>
        internal void Commit(float new_value, ulong tick, bool new_frame)
        {
            if (new_frame)
            {
                this.lastValue = this.value;
                this.lastState = this.state;
            }
            if (new_value != this.value)
            {
                this.LastChangeTick = tick;
            }
            this.value = new_value;
            this.state = Mathf.Abs(new_value) >= StateThreshold;
            this.UpdateTick = tick;
        }

        /// <summary>
        /// Forgets the value and the last value.
        /// </summary>
        internal void ClearState()
        {
            this.value = 0f;
            this.lastValue = 0f;
            this.state = false;
            this.lastState = false;
        }
    }
}
