// Replacement of the InControl input library, written from the game's callers: a named action of a player, held
// when any of its bindings is, updated once per frame by InputManager.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    /// <summary>
    /// An action of a PlayerActionSet. Its value is the highest value among its bindings, read for
    /// its Device (the set's device, or the active device when the set has none).
    /// </summary>
    public class PlayerAction : OneAxisInputControl
    {
        private readonly List<BindingSource> bindings = new List<BindingSource>();
        private readonly List<BindingSource> defaultBindings = new List<BindingSource>();
        private readonly ReadOnlyCollection<BindingSource> readOnlyBindings;

        public PlayerAction(string name, PlayerActionSet owner)
        {
            this.Name = name;
            this.Owner = owner;
            this.readOnlyBindings = this.bindings.AsReadOnly();
            if (owner != null)
            {
                owner.AddPlayerAction(this);
            }
        }

        public string Name { get; private set; }

        public PlayerActionSet Owner { get; private set; }

        /// <summary>
        /// The device that device bindings read. The owner sets it on every update, so a value
        /// assigned here lasts until the next input update.
        /// </summary>
        public InputDevice Device { get; set; }

        /// <summary>
        /// The bindings in the order they were added.
        /// </summary>
        public ReadOnlyCollection<BindingSource> Bindings
        {
            get { return this.readOnlyBindings; }
        }

        /// <summary>
        /// Kind of the binding that gave the current value.
        /// </summary>
        public BindingSourceType LastInputType { get; private set; }

        public bool IsListeningForBinding
        {
            get { return this.Owner != null && ReferenceEquals(this.Owner.ListeningAction, this); }
        }

        /// <summary>
        /// Adds a binding unless an equal one is already there; returns whether it was added.
        /// </summary>
        public bool AddBinding(BindingSource binding)
        {
            if (binding == null || HasBinding(binding))
            {
                return false;
            }
            binding.BoundTo = this;
            this.bindings.Add(binding);
            return true;
        }

        /// <summary>
        /// Adds a binding that ResetBindings restores.
        /// </summary>
        public void AddDefaultBinding(BindingSource binding)
        {
            if (binding == null)
            {
                return;
            }
            if (!this.defaultBindings.Contains(binding))
            {
                this.defaultBindings.Add(binding);
            }
            AddBinding(binding);
        }

        /// <summary>
        /// Binds a key, or keys held together.
        /// </summary>
        public void AddDefaultBinding(params Key[] keys)
        {
            AddDefaultBinding(new KeyBindingSource(keys));
        }

        /// <summary>
        /// Binds a control of the action's device.
        /// </summary>
        public void AddDefaultBinding(InputControlType control)
        {
            AddDefaultBinding(new DeviceBindingSource(control));
        }

        public bool HasBinding(BindingSource binding)
        {
            return binding != null && this.bindings.Contains(binding);
        }

        public bool RemoveBinding(BindingSource binding)
        {
            int index = this.bindings.IndexOf(binding);
            if (index < 0)
            {
                return false;
            }
            this.bindings[index].BoundTo = null;
            this.bindings.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Removes every binding, the defaults included, so the action can be bound anew.
        /// </summary>
        public void ClearBindings()
        {
            foreach (BindingSource binding in this.bindings)
            {
                binding.BoundTo = null;
            }
            this.bindings.Clear();
            this.defaultBindings.Clear();
        }

        /// <summary>
        /// Puts back the default bindings, dropping any other.
        /// </summary>
        public void ResetBindings()
        {
            foreach (BindingSource binding in this.bindings)
            {
                binding.BoundTo = null;
            }
            this.bindings.Clear();
            foreach (BindingSource binding in this.defaultBindings)
            {
                AddBinding(binding);
            }
        }

        /// <summary>
        /// Takes the next newly pressed key or device control as a new binding, by the owner's
        /// ListenOptions. One action of a set listens at a time.
        /// </summary>
        public void ListenForBinding()
        {
            if (this.Owner != null)
            {
                this.Owner.StartListening(this);
            }
        }

        public void StopListeningForBinding()
        {
            if (IsListeningForBinding)
            {
                this.Owner.StopListening();
            }
        }

        internal void ReplaceBindings(List<BindingSource> new_bindings)
        {
            foreach (BindingSource binding in this.bindings)
            {
                binding.BoundTo = null;
            }
            this.bindings.Clear();
            foreach (BindingSource binding in new_bindings)
            {
                AddBinding(binding);
            }
        }

        internal void Update(ulong tick, bool new_frame, InputDevice input_device)
        {
            this.Device = input_device;
            float value = 0f;
            BindingSourceType input_type = this.LastInputType;
            for (int i = 0; i < this.bindings.Count; i++)
            {
                float binding_value = this.bindings[i].GetValue(input_device);
                if (binding_value > value)
                {
                    value = binding_value;
                    input_type = this.bindings[i].BindingSourceType;
                }
            }
            this.LastInputType = input_type;
            Commit(value, tick, new_frame);
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
