/*
 * Keeps a process-wide list of supported InControl devices and a default action set bound to any
 * player, and republishes attach, detach and default-set changes as UnityEvents. Initialize must
 * run before the other static accessors, because they read the single instance directly. The
 * constructor touches InControlSingleton.Instance so the InControl manager object exists. It then
 * replays the devices InputManager already knows and subscribes to later changes. On Xbox One,
 * attach events are queued and fired from the device-update callback once that update's tick has
 * passed the device's last change tick; other platforms fire them at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using InControl;
using GALNOTIA.Session;

public class InControlDeviceManager
{
    private List<InputDevice> devices;
    private InControlPlayerActions defaultActionSet;
    private InControlDeviceEvent onDeviceAttached;
    private InControlDeviceEvent onDeviceDetached;
    private UnityEvent onDefaultActionSetUpdate;

    private Queue<DelayedInvoke> delayedInvokeQueue;

    public class InControlDeviceEvent : UnityEvent<InputDevice> { }

    private static InControlDeviceManager instance;

    /// <summary>
    /// Pairs a device with the tick of its last change. Invoke fires only on a strictly later
    /// update tick and returns whether it fired; for example, a device changed at tick 40 fires on
    /// update 41 but not on update 40.
    /// </summary>
    public struct DelayedInvoke
    {
        public InputDevice device;
        public UInt64 lastChangeTick;
        public InControlDeviceEvent evt;

        public DelayedInvoke(InputDevice device, UInt64 last_change_tick, InControlDeviceEvent evt)
        {
            this.device = device;
            this.lastChangeTick = last_change_tick;
            this.evt = evt;
        }

        public bool Invoke(UInt64 update_tick)
        {
            if (lastChangeTick < update_tick) {
                evt.Invoke (device);
                return true;
            }
            return false;
        }
    }
    
    private InControlDeviceManager()
    {
        // Reading Instance creates InControlSingleton on first use, which sets up the
        // InControlManager object before InputManager is queried below.
        if(InControlSingleton.Instance.IsInitialized)
        {
            Debug.Log("InControlManager Initialized");
        }

        onDeviceAttached = new InControlDeviceEvent();
        onDeviceDetached = new InControlDeviceEvent();
        onDefaultActionSetUpdate = new UnityEvent ();

        devices = new List<InputDevice> ();
        // Created with InputDevice.Null, so it gets keyboard bindings off consoles and does not
        // subscribe to attach or detach events itself.
        defaultActionSet = new InControlPlayerActions(Player.ID.Any, InputDevice.Null);

        delayedInvokeQueue = new Queue<DelayedInvoke> ();

        var initial_devices = InputManager.Devices;
        foreach (InputDevice input_device in initial_devices)
        {
            // Devices present before the manager existed go through the same path as later
            // attaches.
            InputManager_OnDeviceAttached(input_device);
        }
        
        InputManager.OnDeviceAttached += InputManager_OnDeviceAttached;
        InputManager.OnDeviceDetached += InputManager_OnDeviceDetached;
        InputManager.OnUpdateDevices += InputManager_OnUpdateDevice;
    }

    private void InputManager_OnDeviceAttached(InputDevice input_device)
    {
        if(input_device.IsSupportedOnThisPlatform)
        {
            devices.Add(input_device);

            // The first supported device is activated and InputManager is updated at once, then
            // OnDefaultActionSetUpdate lets listeners such as prompt buttons refresh their
            // sprites.
            if(devices.Count == 1)
            {
                input_device.RequestActivation ();
                InputManager.UpdateInternal ();
                onDefaultActionSetUpdate.Invoke ();
            }

            switch(Application.platform)
            {
                default:
                    onDeviceAttached.Invoke(input_device);
                    return;
                case RuntimePlatform.XboxOne:
                    // any device that originates from the OS needs to be delayed
                    // in its invocation due to the xbox one platform not allowing
                    // controllers to collect user ids that originate from the OS
                    // until after the update loop, not during the device callback
                    var delayed_invoke = new DelayedInvoke(input_device, input_device.LastChangeTick, onDeviceAttached);
                    delayedInvokeQueue.Enqueue(delayed_invoke);
                    break;
            }
        }
    }

    private void InputManager_OnDeviceDetached(InputDevice input_device)
    {
        // Only devices that passed the platform check are in the list, so removing any other
        // device does nothing here.
        if(devices.Remove(input_device))
        {
            // With no devices left, every action in the default set is pointed at InputDevice.Null
            // before listeners are told.
            if(devices.Count == 0)
            {
                DefaultActionSet.ResetPlayerActionDevices();
                onDefaultActionSetUpdate.Invoke();
            }

            onDeviceDetached.Invoke(input_device);
        }
    }

    void InputManager_OnUpdateDevice(ulong update_tick, float delta_time)
    {
        // Fires queued attaches in order and stops at the first one not yet due, so later entries
        // wait behind it.
        while (0 < delayedInvokeQueue.Count) {
            if (delayedInvokeQueue.Peek ().Invoke (update_tick)) {
                delayedInvokeQueue.Dequeue ();
            } else {
                break;
            }
        }
    }

    public static void Initialize()
    {
        if (instance == null)
        {
            instance = new InControlDeviceManager();
        }
    }

    /// <summary>
    /// Safe to read before Initialize, unlike the accessors below, which dereference the instance.
    /// </summary>
    public static bool ItIsInitialized { get { return instance != null; } }

    public static List<InputDevice> Devices { get { return instance.devices; } }
    public static InControlPlayerActions DefaultActionSet { get { return instance.defaultActionSet; } }

    public static InControlDeviceEvent OnDeviceAttached { get { return instance.onDeviceAttached; } }
    public static InControlDeviceEvent OnDeviceDetached { get { return instance.onDeviceDetached; } }
    public static UnityEvent OnDefaultActionSetUpdate { get { return instance.onDefaultActionSetUpdate; } }

    /// <summary>
    /// True when the default set registered a press this frame on any of the four face actions,
    /// Command or either bumper; directions, Submit and Cancel are not checked by name.
    /// </summary>
    public static bool AnyButtonDown
    {
        get
        {
            return DefaultActionSet != null && (DefaultActionSet.Action1.WasPressed || DefaultActionSet.Action2.WasPressed ||
                                                DefaultActionSet.Action3.WasPressed || DefaultActionSet.Action4.WasPressed || 
                                                DefaultActionSet.Command.WasPressed || DefaultActionSet.LeftBumper.WasPressed || 
                                                DefaultActionSet.RightBumper.WasPressed);
        }
    }

    /// <summary>
    /// Does nothing before Initialize; otherwise it rebuilds the default set's bindings, for
    /// example after Settings keys change.
    /// </summary>
    public static void UpdateDefaultActionSetBindings ()
    {
        if (instance == null || instance.defaultActionSet == null) {
            return;
        }
        instance.defaultActionSet.UpdateBindings ();
    }
}
