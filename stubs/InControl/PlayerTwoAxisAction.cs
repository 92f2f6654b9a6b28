// Replacement of the InControl input library, written from the game's callers: two axes made of four actions.
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// X is right minus left, Y is up minus down, each from -1 to 1.
    /// </summary>
    public class PlayerTwoAxisAction : TwoAxisInputControl
    {
        internal PlayerTwoAxisAction(PlayerAction left, PlayerAction right, PlayerAction up, PlayerAction down)
        {
            this.Left = left;
            this.Right = right;
            this.Up = up;
            this.Down = down;
        }

        public PlayerAction Left { get; private set; }
        public PlayerAction Right { get; private set; }
        public PlayerAction Up { get; private set; }
        public PlayerAction Down { get; private set; }

        /// <summary>
        /// Runs after the four actions were updated.
        /// </summary>
        internal void Update(ulong tick, bool new_frame)
        {
            float x = Mathf.Clamp(this.Right.Value - this.Left.Value, -1f, 1f);
            float y = Mathf.Clamp(this.Up.Value - this.Down.Value, -1f, 1f);
            Commit(new Vector2(x, y), tick, new_frame);
        }
    }
}
