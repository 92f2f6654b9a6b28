// Replacement of the InControl input library, written from the game's callers: a player's set of actions, its
// device, listening for a new binding, and saving and loading its bindings.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace InControl
{
    /// <summary>
    /// Base of a player's actions. InputManager updates every live set once per frame. Device
    /// bindings read Device, or InputManager.ActiveDevice while Device is null.
    /// </summary>
    public abstract class PlayerActionSet
    {
        private const UInt16 DataFormatVersion = 1;

        private readonly List<PlayerAction> actions = new List<PlayerAction>();
        private readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();
        private readonly ReadOnlyCollection<PlayerAction> readOnlyActions;
        private readonly ReadOnlyCollection<PlayerTwoAxisAction> readOnlyTwoAxisActions;
        private readonly HashSet<Key> keysHeldWhileListening = new HashSet<Key>();

        protected PlayerActionSet()
        {
            this.readOnlyActions = this.actions.AsReadOnly();
            this.readOnlyTwoAxisActions = this.twoAxisActions.AsReadOnly();
            this.Enabled = true;
            this.ListenOptions = new BindingListenOptions();
            InputManager.AddActionSet(this);
        }

        /// <summary>
        /// The device this set reads; null for whichever device is active.
        /// </summary>
        public InputDevice Device { get; set; }

        /// <summary>
        /// While false the actions read nothing.
        /// </summary>
        public bool Enabled { get; set; }

        public ReadOnlyCollection<PlayerAction> Actions
        {
            get { return this.readOnlyActions; }
        }

        public ReadOnlyCollection<PlayerTwoAxisAction> TwoAxisActions
        {
            get { return this.readOnlyTwoAxisActions; }
        }

        public BindingListenOptions ListenOptions { get; set; }

        /// <summary>
        /// The action listening for a binding, or null.
        /// </summary>
        public PlayerAction ListeningAction { get; private set; }

        public ulong UpdateTick { get; private set; }

        public bool IsListeningForBinding
        {
            get { return this.ListeningAction != null; }
        }

        /// <summary>
        /// Creates an action of this set with the given name.
        /// </summary>
        protected PlayerAction CreatePlayerAction(string name)
        {
            return new PlayerAction(name, this);
        }

        /// <summary>
        /// Combines four actions of this set: X is right minus left, Y is up minus down.
        /// </summary>
        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction left, PlayerAction right, PlayerAction up, PlayerAction down)
        {
            PlayerTwoAxisAction two_axis_action = new PlayerTwoAxisAction(left, right, up, down);
            this.twoAxisActions.Add(two_axis_action);
            return two_axis_action;
        }

        internal void AddPlayerAction(PlayerAction action)
        {
            foreach (PlayerAction existing in this.actions)
            {
                if (existing.Name == action.Name)
                {
                    throw new InvalidOperationException("An action named '" + action.Name + "' already exists in this set.");
                }
            }
            this.actions.Add(action);
        }

        /// <summary>
        /// The action of that name, or null.
        /// </summary>
        public PlayerAction this[string action_name]
        {
            get
            {
                foreach (PlayerAction action in this.actions)
                {
                    if (action.Name == action_name)
                    {
                        return action;
                    }
                }
                // An unknown name gives null in this stub, unlike InControl, whose indexer throws
                // KeyNotFoundException.
                return null;
            }
        }

        /// <summary>
        /// Stops InputManager from updating this set.
        /// </summary>
        public void Destroy()
        {
            InputManager.RemoveActionSet(this);
        }

        public void ClearInputState()
        {
            foreach (PlayerAction action in this.actions)
            {
                action.ClearState();
            }
        }

        internal void StartListening(PlayerAction action)
        {
            this.ListeningAction = action;
            this.keysHeldWhileListening.Clear();
            foreach (KeyInfo key_info in KeyInfo.KeyList)
            {
                if (key_info.IsPressed)
                {
                    this.keysHeldWhileListening.Add(key_info.Key);
                }
            }
        }

        internal void StopListening()
        {
            this.ListeningAction = null;
            this.keysHeldWhileListening.Clear();
        }

        internal void Update(ulong tick, bool new_frame)
        {
            InputDevice input_device = this.Device ?? InputManager.ActiveDevice;
            if (this.ListeningAction != null)
            {
                Listen(input_device);
            }
            foreach (PlayerAction action in this.actions)
            {
                if (this.Enabled)
                {
                    action.Update(tick, new_frame, input_device);
                }
                else
                {
                    action.Commit(0f, tick, new_frame);
                }
            }
            foreach (PlayerTwoAxisAction two_axis_action in this.twoAxisActions)
            {
                two_axis_action.Update(tick, new_frame);
            }
            this.UpdateTick = tick;
        }

        private void Listen(InputDevice input_device)
        {
            BindingSource found = null;
            if (this.ListenOptions.IncludeKeys)
            {
                foreach (KeyInfo key_info in KeyInfo.KeyList)
                {
                    bool is_pressed = key_info.IsPressed;
                    if (!is_pressed)
                    {
                        this.keysHeldWhileListening.Remove(key_info.Key);
                    }
                    else if (found == null && !this.keysHeldWhileListening.Contains(key_info.Key))
                    {
                        found = new KeyBindingSource(key_info.Key);
                    }
                }
            }
            if (found == null && this.ListenOptions.IncludeControllers && input_device != null)
            {
                foreach (InputControlType control_type in Enum.GetValues(typeof(InputControlType)))
                {
                    if (control_type != InputControlType.None && input_device.GetControl(control_type).WasPressed)
                    {
                        found = new DeviceBindingSource(control_type);
                        break;
                    }
                }
            }
            if (found != null)
            {
                TryAddListenedBinding(this.ListeningAction, found);
            }
        }

        private void TryAddListenedBinding(PlayerAction action, BindingSource binding)
        {
            BindingListenOptions options = this.ListenOptions;
            bool accepted = !action.HasBinding(binding);
            if (accepted && !options.AllowDuplicateBindingsPerSet)
            {
                foreach (PlayerAction other in this.actions)
                {
                    if (other != action && other.HasBinding(binding))
                    {
                        accepted = false;
                        break;
                    }
                }
            }
            if (accepted && options.OnBindingFound != null)
            {
                accepted = options.OnBindingFound(action, binding);
            }
            if (!accepted)
            {
                if (options.OnBindingRejected != null)
                {
                    options.OnBindingRejected(action, binding);
                }
                return;
            }
            if (options.MaxAllowedBindings > 0)
            {
                while (action.Bindings.Count >= options.MaxAllowedBindings)
                {
                    action.RemoveBinding(action.Bindings[0]);
                }
            }
            action.AddBinding(binding);
            StopListening();
            if (options.OnBindingAdded != null)
            {
                options.OnBindingAdded(action, binding);
            }
        }

        /// <summary>
        /// The bindings of every action as a string that Load reads back.
        /// </summary>
        public string Save()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(DataFormatVersion);
                    writer.Write(this.actions.Count);
                    foreach (PlayerAction action in this.actions)
                    {
                        writer.Write(action.Name);
                        writer.Write(action.Bindings.Count);
                        foreach (BindingSource binding in action.Bindings)
                        {
                            writer.Write(binding.GetType().AssemblyQualifiedName);
                            binding.Save(writer);
                        }
                    }
                }
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Replaces the bindings of each action named in data (from Save). Null or empty data
        /// changes nothing; data of an unknown format throws.
        /// </summary>
        public void Load(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            using (BinaryReader reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(data))))
            {
                UInt16 data_format_version = reader.ReadUInt16();
                if (data_format_version != DataFormatVersion)
                {
                    throw new InvalidDataException("Unknown binding data format " + data_format_version + ".");
                }
                int action_count = reader.ReadInt32();
                for (int a = 0; a < action_count; a++)
                {
                    string action_name = reader.ReadString();
                    int binding_count = reader.ReadInt32();
                    List<BindingSource> loaded = new List<BindingSource>(binding_count);
                    for (int b = 0; b < binding_count; b++)
                    {
                        string type_name = reader.ReadString();
                        Type type = Type.GetType(type_name, true);
                        BindingSource binding = (BindingSource)RuntimeHelpers.GetUninitializedObject(type);
                        binding.Load(reader, data_format_version);
                        loaded.Add(binding);
                    }
                    PlayerAction action = this[action_name];
                    if (action != null)
                    {
                        action.ReplaceBindings(loaded);
                    }
                }
            }
        }
    }
}
