// Replacement of the InControl input library, written from the game's callers: how an action listens for a new
// binding (PlayerAction.ListenForBinding).
using System;

namespace InControl
{
    /// <summary>
    /// Rules for PlayerAction.ListenForBinding: which kinds of sources are taken, how many bindings
    /// an action keeps, and callbacks on a found and an added binding.
    /// </summary>
    public class BindingListenOptions
    {
        /// <summary>
        /// Take a newly pressed key.
        /// </summary>
        public bool IncludeKeys = true;

        /// <summary>
        /// Take a newly pressed control of the action's device.
        /// </summary>
        public bool IncludeControllers = true;

        /// <summary>
        /// With more than 0, adding past this many bindings drops the action's oldest one.
        /// </summary>
        public uint MaxAllowedBindings = 0;

        /// <summary>
        /// When false, a source already bound to another action of the same set is rejected.
        /// </summary>
        public bool AllowDuplicateBindingsPerSet = false;

        /// <summary>
        /// Asked with each found source; returning false rejects it and listening goes on.
        /// </summary>
        public Func<PlayerAction, BindingSource, bool> OnBindingFound;

        /// <summary>
        /// Told of each source that was added; listening then stops.
        /// </summary>
        public Action<PlayerAction, BindingSource> OnBindingAdded;

        /// <summary>
        /// Told of each source that was rejected.
        /// </summary>
        public Action<PlayerAction, BindingSource> OnBindingRejected;
    }
}
