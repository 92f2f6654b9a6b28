// Replacement of the InControl input library, written from the game's callers: the per-frame state of a
// two-axis value (X and Y from -1 to 1).
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// X and Y, committed once per input update. Y is positive upwards.
    /// </summary>
    public class TwoAxisInputControl
    {
        private Vector2 value;
        private Vector2 lastValue;

        public float X
        {
            get { InputManager.UpdateIfStale(); return this.value.x; }
        }

        public float Y
        {
            get { InputManager.UpdateIfStale(); return this.value.y; }
        }

        public Vector2 Value
        {
            get { InputManager.UpdateIfStale(); return this.value; }
        }

        public Vector2 LastValue
        {
            get { InputManager.UpdateIfStale(); return this.lastValue; }
        }

        public bool HasChanged
        {
            get { InputManager.UpdateIfStale(); return this.value != this.lastValue; }
        }

        /// <summary>
        /// True while the value is away from the centre.
        /// </summary>
        public bool IsPressed
        {
            get { InputManager.UpdateIfStale(); return this.value != Vector2.zero; }
        }

        public ulong UpdateTick { get; private set; }

        internal void Commit(Vector2 new_value, ulong tick, bool new_frame)
        {
            if (new_frame)
            {
                this.lastValue = this.value;
            }
            this.value = new_value;
            this.UpdateTick = tick;
        }
    }
}
