// Replacement of the InControl input library, written from the game's callers: the input update (once a frame,
// driven by InControlManager, or on the first read of a frame), the attached devices and their events.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Holds the attached devices and updates devices and action sets once per frame. The tick
    /// (CurrentTick) goes up by one on each frame's first update; further updates in the same frame
    /// refresh the values without losing that frame's presses.
    /// </summary>
    public static class InputManager
    {
        private static readonly List<InputDevice> devices = new List<InputDevice>();
        private static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = devices.AsReadOnly();
        private static readonly List<WeakReference<PlayerActionSet>> actionSets = new List<WeakReference<PlayerActionSet>>();
        private static InputDevice activeDevice = InputDevice.Null;
        private static int lastUpdateFrame = -1;
        private static bool isUpdating;

        /// <summary>
        /// Raised with a device after it was attached.
        /// </summary>
        public static event Action<InputDevice> OnDeviceAttached;

        /// <summary>
        /// Raised with a device after it was detached.
        /// </summary>
        public static event Action<InputDevice> OnDeviceDetached;

        public static event Action<InputDevice> OnActiveDeviceChanged;

        /// <summary>
        /// Raised with (tick, delta time) on each update, after the devices were updated and
        /// before the action sets are.
        /// </summary>
        public static event Action<ulong, float> OnUpdateDevices;

        /// <summary>
        /// Raised with (tick, delta time) at the end of each update.
        /// </summary>
        public static event Action<ulong, float> OnUpdate;

        /// <summary>
        /// The attached devices, in attach order.
        /// </summary>
        public static ReadOnlyCollection<InputDevice> Devices
        {
            get { return readOnlyDevices; }
        }

        /// <summary>
        /// The device last activated (RequestActivation) or last pressed; InputDevice.Null when none.
        /// </summary>
        public static InputDevice ActiveDevice
        {
            get { return activeDevice; }
        }

        public static ulong CurrentTick { get; private set; }

        /// <summary>
        /// Adds a device to Devices and raises OnDeviceAttached. Attaching an attached device does
        /// nothing.
        /// </summary>
        public static void AttachDevice(InputDevice input_device)
        {
            if (input_device == null || ReferenceEquals(input_device, InputDevice.Null) || devices.Contains(input_device))
            {
                return;
            }
            devices.Add(input_device);
            input_device.IsAttached = true;
            input_device.LastChangeTick = CurrentTick;
            if (OnDeviceAttached != null)
            {
                OnDeviceAttached(input_device);
            }
        }

        /// <summary>
        /// Removes a device from Devices, lets go of its controls and raises OnDeviceDetached.
        /// Detaching a device that is not attached does nothing.
        /// </summary>
        public static void DetachDevice(InputDevice input_device)
        {
            if (input_device == null || !devices.Remove(input_device))
            {
                return;
            }
            input_device.IsAttached = false;
            input_device.ClearControls();
            if (ReferenceEquals(activeDevice, input_device))
            {
                SetActiveDevice(InputDevice.Null);
            }
            if (OnDeviceDetached != null)
            {
                OnDeviceDetached(input_device);
            }
        }

        internal static void SetActiveDevice(InputDevice input_device)
        {
            if (input_device == null)
            {
                input_device = InputDevice.Null;
            }
            if (!ReferenceEquals(activeDevice, input_device))
            {
                activeDevice = input_device;
                if (OnActiveDeviceChanged != null)
                {
                    OnActiveDeviceChanged(input_device);
                }
            }
        }

        internal static void AddActionSet(PlayerActionSet action_set)
        {
            actionSets.Add(new WeakReference<PlayerActionSet>(action_set));
        }

        internal static void RemoveActionSet(PlayerActionSet action_set)
        {
            actionSets.RemoveAll(delegate (WeakReference<PlayerActionSet> reference)
            {
                PlayerActionSet target;
                return !reference.TryGetTarget(out target) || ReferenceEquals(target, action_set);
            });
        }

        /// <summary>
        /// Updates the state of every device and action set from the stand-in's Input. The first
        /// call of a frame advances CurrentTick.
        /// </summary>
        public static void UpdateInternal()
        {
            if (isUpdating)
            {
                return;
            }
            isUpdating = true;
            try
            {
                bool new_frame = Time.frameCount != lastUpdateFrame;
                if (new_frame)
                {
                    lastUpdateFrame = Time.frameCount;
                    CurrentTick++;
                }
                ulong tick = CurrentTick;
                float delta_time = Time.unscaledDeltaTime;

                foreach (InputDevice input_device in devices.ToArray())
                {
                    if (input_device.Update(tick, new_frame))
                    {
                        SetActiveDevice(input_device);
                    }
                }
                if (OnUpdateDevices != null)
                {
                    OnUpdateDevices(tick, delta_time);
                }

                foreach (WeakReference<PlayerActionSet> reference in actionSets.ToArray())
                {
                    PlayerActionSet action_set;
                    if (reference.TryGetTarget(out action_set))
                    {
                        action_set.Update(tick, new_frame);
                    }
                    else
                    {
                        actionSets.Remove(reference);
                    }
                }
                if (OnUpdate != null)
                {
                    OnUpdate(tick, delta_time);
                }
            }
            finally
            {
                isUpdating = false;
            }
        }

        /// <summary>
        /// Runs the frame's update if nothing ran it yet, so a read before InControlManager's
        /// Update in the frame still sees this frame's input.
        /// </summary>
        internal static void UpdateIfStale()
        {
            if (!isUpdating && Time.frameCount != lastUpdateFrame)
            {
                UpdateInternal();
            }
        }

        /// <summary>
        /// Forgets which frame was last updated, so the next update starts a new frame. Called when
        /// the InControlManager goes away (the stand-in's Headless.Reset destroys it).
        /// </summary>
        internal static void ForgetFrame()
        {
            lastUpdateFrame = -1;
        }

        /// <summary>
        /// A fresh input state for a test: no devices (without detach events), no active device,
        /// no action sets, tick 0. Event subscribers are kept.
        /// </summary>
        public static void ResetInternal()
        {
            foreach (InputDevice input_device in devices)
            {
                input_device.IsAttached = false;
                input_device.ClearControls();
            }
            devices.Clear();
            actionSets.Clear();
            activeDevice = InputDevice.Null;
            lastUpdateFrame = -1;
            CurrentTick = 0;
        }
    }
}
