/*
 * Builds the full set of game actions for one player on top of InControl's PlayerActionSet. It
 * binds them to controller inputs and, when no device is given on a non-console platform, also to
 * keys from Settings. The face actions are exposed twice: as Action1 to Action4 and under game
 * role names that share the same PlayerAction objects. Directions come as two two-axis actions,
 * Direction and MoveAction, each built from four one-way actions. A set created with a real device
 * claims it and listens to the device manager's attach and detach events. Afterwards it only
 * reclaims a device that matches by GUID on Switch, controller id on Xbox One or joystick id
 * elsewhere; Dispose removes those listeners.
 */
using System;
using UnityEngine;
using InControl;
using GALNOTIA.Session;

public class InControlPlayerActions : PlayerActionSet, IPlayerActions
{
    public Player.ID PlayerID { get; private set; }

    public PlayerAction Action1 { get { return action1; } }
    public PlayerAction Action2 { get { return action2; } }
    public PlayerAction Action3 { get { return action3; } }
    public PlayerAction Action4 { get { return action4; } }

    /// <summary>
    /// Role names alias the numbered actions: bomb is Action1, consumable Action2, special Action3
    /// and ability Action4.
    /// </summary>
    public PlayerAction UseBomb { get { return action1; } }
    public PlayerAction UseSpecial { get { return action3; } }
    public PlayerAction UseAbility { get { return action4; } }
    public PlayerAction UseConsumable { get { return action2; } }

    public bool UseBombIsPressed { get { return action1.IsPressed; } }
    public bool UseBombWasPressed { get { return action1.WasPressed; } }
    public bool UseSpecialIsPressed { get { return action3.IsPressed; } }
    public bool UseSpecialWasPressed { get { return action3.WasPressed; } }
    public bool UseAbilityWasPressed { get { return action4.WasPressed; } }
    public bool UseConsumableWasPressed { get { return action2.WasPressed; } }

    public PlayerAction Interact { get; private set; }
    public PlayerAction Command{ get; private set; }
    public PlayerAction LeftBumper { get; private set; }
    public PlayerAction RightBumper { get; private set; }
    public PlayerTwoAxisAction Direction { get; private set; }

    public bool CommandWasPressed { get { return Command.WasPressed; } }
    public bool LeftBumperWasPressed { get { return LeftBumper.WasPressed; } }
    public bool RightBumperWasPressed { get { return RightBumper.WasPressed; } }
    public Vector2 DirectionValue { get { return Direction.Value; } }
    public float DirectionX { get { return Direction.X; } }
    public float DirectionY { get { return Direction.Y; } }

    public PlayerAction SubmitAction { get; private set; }
    public PlayerAction CancelAction { get; private set; }

    public PlayerTwoAxisAction MoveAction { get; private set; }

    /// <summary>
    /// False when no device is assigned, and also when the assigned device reports it is not
    /// attached.
    /// </summary>
    public bool IsAttached
    {
        get { return Device != null && Device.IsAttached; }
    }

    private PlayerAction action1;
    private PlayerAction action2;
    private PlayerAction action3;
    private PlayerAction action4;

    private PlayerAction moveLeft;
    private PlayerAction moveRight;
    private PlayerAction moveUp;
    private PlayerAction moveDown;

    private PlayerAction directionLeft;
    private PlayerAction directionRight;
    private PlayerAction directionUp;
    private PlayerAction directionDown;

    /// <summary>
    /// True until the first device is claimed; after that, only a device matching the stored
    /// identity can be assigned.
    /// </summary>
    private bool firstAttachment = true;
    /// <summary>
    /// Holds the claimed device on platforms other than Switch and Xbox One; its JoystickId
    /// identifies the same joystick when it reconnects.
    /// </summary>
    private UnityInputDevice unityDevice;
    private InputDevice device;
    /// <summary>
    /// Identity of the claimed device on Switch.
    /// </summary>
    private Guid deviceGuid;
    /// <summary>
    /// Identity of the claimed device on Xbox One.
    /// </summary>
    private ulong deviceControllerId;
    private int xboxOneJoystickId;

    public InControlPlayerActions(Player.ID player_id, InputDevice device)
    {
        this.device = device;
        this.action1 = CreatePlayerAction("Action 1");
        this.action2 = CreatePlayerAction("Action 2");
        this.action3 = CreatePlayerAction("Action 3");
        this.action4 = CreatePlayerAction("Action 4");
        this.Interact = CreatePlayerAction("Interact");
        this.Command = CreatePlayerAction("Command");
        this.LeftBumper = CreatePlayerAction("Left Bumper");
        this.RightBumper = CreatePlayerAction("Right Bumper");
        this.directionLeft = CreatePlayerAction("Direction Left");
        this.directionRight = CreatePlayerAction("Direction Right");
        this.directionUp = CreatePlayerAction("Direction Up");
        this.directionDown = CreatePlayerAction("Direction Down");
        // The four direction actions must exist before the two-axis action that combines them is
        // created.
        this.Direction = CreateTwoAxisPlayerAction(directionLeft, directionRight, directionUp, directionDown);
        this.SubmitAction = CreatePlayerAction("Submit");
        this.CancelAction = CreatePlayerAction("Cancel");
        this.moveLeft = CreatePlayerAction("Move Left");
        this.moveRight = CreatePlayerAction("Move Right");
        this.moveUp = CreatePlayerAction("Move Up");
        this.moveDown = CreatePlayerAction("Move Down");
        this.MoveAction = CreateTwoAxisPlayerAction(moveLeft, moveRight, moveUp, moveDown);

        // Controller bindings are added in every case; key bindings depend on the device check
        // below.
        SetupJoystickBindings();

        // A null or Null device gives a keyboard-capable set with no device tracking; consoles get
        // controller bindings only.
        if (device == null || device == InputDevice.Null)
        {
            if (!Application.isConsolePlatform)
            {
                SetupKeyBindings();
            }
        }
        else
        {
            // Claims the given device at once, then listens for later attaches and detaches so it
            // can reclaim the same physical device.
            OnDeviceAttached(device);
            InControlDeviceManager.OnDeviceAttached.AddListener(OnDeviceAttached);
            InControlDeviceManager.OnDeviceDetached.AddListener(OnDeviceDetached);
        }
    }

    /// <summary>
    /// Points every action in the set at InputDevice.Null; the device manager calls this when its
    /// last device detaches.
    /// </summary>
    public void ResetPlayerActionDevices()
    {
        foreach(var pa in Actions) {
            pa.Device = InputDevice.Null;
        }
    }

    /// <summary>
    /// Clears the bindings of the listed actions and re-runs the default setup, so that Settings
    /// keys read now take effect.
    /// </summary>
    public void UpdateBindings ()
    {
        action1.ClearBindings();
        action2.ClearBindings();
        action3.ClearBindings();
        action4.ClearBindings();
        Interact.ClearBindings();
        Command.ClearBindings();
        LeftBumper.ClearBindings();
        RightBumper.ClearBindings();
        directionLeft.ClearBindings();
        directionRight.ClearBindings();
        directionUp.ClearBindings();
        directionDown.ClearBindings();
        SubmitAction.ClearBindings();
        CancelAction.ClearBindings();

        SetupJoystickBindings();

        // Keys are added under the same rule as in the constructor: not on consoles, and only when
        // no device was given.
        if (!Application.isConsolePlatform)
        {
            if (device == null || device == InputDevice.Null)
                SetupKeyBindings();
        }
    }

    public void Dispose()
    {
        InControlDeviceManager.OnDeviceAttached.RemoveListener(OnDeviceAttached);
        InControlDeviceManager.OnDeviceDetached.RemoveListener(OnDeviceDetached);
    }
    
    private void SetupJoystickBindings()
    {
        UseBomb.AddDefaultBinding(InputControlType.Action1);
        UseSpecial.AddDefaultBinding(InputControlType.Action3);
        UseAbility.AddDefaultBinding(InputControlType.Action4);
        UseConsumable.AddDefaultBinding(InputControlType.Action2);

        SubmitAction.AddDefaultBinding(InputControlType.Action1);
        CancelAction.AddDefaultBinding(InputControlType.Action2);
        Interact.AddDefaultBinding(InputControlType.Action1);
        Command.AddDefaultBinding(InputControlType.Command);
        LeftBumper.AddDefaultBinding(InputControlType.LeftBumper);
        RightBumper.AddDefaultBinding(InputControlType.RightBumper);

        SetupJoystickTwoAxisBindings(directionLeft, directionRight, directionUp, directionDown);
        SetupJoystickTwoAxisBindings(moveLeft, moveRight, moveUp, moveDown);
    }

    /// <summary>
    /// Binds the left stick and the D-pad to the four directions. On Xbox One the stick's vertical
    /// axis is bound the other way round (up to LeftStickDown, down to LeftStickUp). The D-pad is
    /// bound the same way on every platform.
    /// </summary>
    private void SetupJoystickTwoAxisBindings(PlayerAction left, PlayerAction right, PlayerAction up, PlayerAction down)
    {
        left.AddDefaultBinding(InputControlType.LeftStickLeft);
        right.AddDefaultBinding(InputControlType.LeftStickRight);

        if (Application.platform == RuntimePlatform.XboxOne)
        {
            down.AddDefaultBinding(InputControlType.LeftStickUp);
            up.AddDefaultBinding(InputControlType.LeftStickDown);
        }
        else
        {
            up.AddDefaultBinding(InputControlType.LeftStickUp);
            down.AddDefaultBinding(InputControlType.LeftStickDown);
        }

        left.AddDefaultBinding(InputControlType.DPadLeft);
        right.AddDefaultBinding(InputControlType.DPadRight);
        up.AddDefaultBinding(InputControlType.DPadUp);
        down.AddDefaultBinding(InputControlType.DPadDown);
    }

    private void SetupKeyBindings()
    {
        // If Settings is not loaded, no keys are bound at all; calling UpdateBindings once
        // Settings is ready adds them.
        if (!Settings.IsInitialized)
            return;

        UseBomb.AddDefaultBinding(Settings.BombKey);
        UseSpecial.AddDefaultBinding(Settings.SpecialKey);
        UseAbility.AddDefaultBinding(Settings.AbilityKey);
        UseConsumable.AddDefaultBinding(Settings.ConsumableKey);

        // Submit answers to Space or Return, and Escape is bound to both Cancel and Command.
        SubmitAction.AddDefaultBinding(Key.Space);
        SubmitAction.AddDefaultBinding(Key.Return);
        CancelAction.AddDefaultBinding(Key.Escape);

        // Interact shares the bomb key, matching the controller, where both use Action1.
        Interact.AddDefaultBinding(Settings.BombKey);
        Command.AddDefaultBinding(Key.Escape);
        // TimerKeys must hold at least two keys: index 0 drives the left bumper and index 1 the
        // right bumper.
        LeftBumper.AddDefaultBinding(Settings.TimerKeys[0]);
        RightBumper.AddDefaultBinding(Settings.TimerKeys[1]);

        // MovementKeys is read as up, left, down, right: index 0 up, 1 left, 2 down, 3 right, so
        // it needs four entries.
        directionLeft.AddDefaultBinding(Settings.MovementKeys[1]);
        directionRight.AddDefaultBinding(Settings.MovementKeys[3]);
        directionUp.AddDefaultBinding(Settings.MovementKeys[0]);
        directionDown.AddDefaultBinding(Settings.MovementKeys[2]);
        // MoveAction always uses the arrow keys, independent of Settings.
        moveLeft.AddDefaultBinding(Key.LeftArrow);
        moveRight.AddDefaultBinding(Key.RightArrow);
        moveUp.AddDefaultBinding(Key.UpArrow);
        moveDown.AddDefaultBinding(Key.DownArrow);
    }

    private void SetupArcadeBindings ()
    {
        UseBomb.AddBinding (new ArcadeButton ("Arcade Bomb"));
        UseSpecial.AddBinding (new ArcadeButton ("Arcade Special"));
        UseAbility.AddBinding (new ArcadeButton ("Arcade Ability"));
        Interact.AddBinding (new ArcadeButton ("Arcade Interact"));
    }

    /// <summary>
    /// Ignores null and unsupported devices and picks the claiming rule by platform. On Xbox One
    /// and in the default branch, the cast gives null for other device types, and the attach
    /// methods then throw NotSupportedException.
    /// </summary>
    void OnDeviceAttached(InputDevice device)
    {
        if (device == null) {
            return;
        }

        if (device.IsSupportedOnThisPlatform) {
            switch (Application.platform) {
                case RuntimePlatform.XboxOne:
                    AttachXboxOneDevice(device as XboxOneInputDevice);
                    break;
                case RuntimePlatform.Switch:
                    AttachDevice(device);
                    break;
                default:
                    AttachUnityDevice(device as UnityInputDevice);
                    break;
            }
        }
    }

    /// <summary>
    /// The first call claims the device and records its GUID, and it throws if Device is already
    /// set. Later calls only accept a device with that same GUID, so another controller attaching
    /// is ignored.
    /// </summary>
    void AttachDevice(InputDevice device)
    {
        if (device == null) {
            throw new NotSupportedException();
        }

        if (firstAttachment) {
            if (Device != null) {
                throw new NotSupportedException();
            }
            Device = device;
            deviceGuid = device.GUID;
            firstAttachment = false;
        } else if (deviceGuid == device.GUID) {
            Device = device;
        }
    }

    /// <summary>
    /// The same claiming rule keyed on ControllerId. A first claim throws only if a device is
    /// already attached, not merely assigned.
    /// </summary>
    void AttachXboxOneDevice(XboxOneInputDevice device)
    {
        if (device == null) {
            throw new NotSupportedException();
        }

        if (firstAttachment) {
            if (IsAttached) {
                throw new NotSupportedException();
            }
            Device = device;
            deviceControllerId = device.ControllerId;
            firstAttachment = false;
        } else if (deviceControllerId == device.ControllerId) {
            Device = device;
        }
    }

    /// <summary>
    /// The same claiming rule keyed on JoystickId. The claimed device is also kept in unityDevice,
    /// which is non-null for every later call because the first call assigns it.
    /// </summary>
    void AttachUnityDevice(UnityInputDevice device)
    {
        if (device == null) {
            throw new NotSupportedException();
        }

        if (firstAttachment) {
            if (IsAttached) {
                throw new NotSupportedException();
            }
            Device = unityDevice = device;
            firstAttachment = false;
        } else if(unityDevice.JoystickId == device.JoystickId) {
            Device = unityDevice = device;
        }
    }

    /// <summary>
    /// Nothing is claimed, or nothing was passed, so there is nothing to release.
    /// </summary>
    void OnDeviceDetached(InputDevice device)
    {
        if(Device == null || device == null)
        {
            return;
        }
    

        switch(Application.platform)
        {
            case RuntimePlatform.XboxOne:
                OnDetachXboxOneDevice(device as XboxOneInputDevice);
                break;
            case RuntimePlatform.Switch:
                OnDetachDevice(device);
                break;
            default:
                OnDetachUnityDevice(device as UnityInputDevice);
                break;
        }
    }

    /// <summary>
    /// On losing the claimed device, Device becomes a new InputDevice named Dummy; deviceGuid is
    /// kept, so the same device can reclaim the set.
    /// </summary>
    void OnDetachDevice(InputDevice device)
    {
        if (deviceGuid == device.GUID) {
            Device = new InputDevice("Dummy");
        }
    }

    /// <summary>
    /// Like the Switch case, but matched by ControllerId, which stays stored for a later reclaim.
    /// </summary>
    void OnDetachXboxOneDevice(XboxOneInputDevice device)
    {
        if (deviceControllerId == device.ControllerId) {
            Device = new InputDevice("Dummy");
        }
    }

    void OnDetachUnityDevice(UnityInputDevice device)
    {
        // unityDevice is kept, so the same joystick reclaims the set when it reattaches.
        if (device != null && unityDevice.JoystickId == device.JoystickId) {
            // Unlike the Switch and Xbox One paths, Device becomes null here, so IsAttached
            // reports false.
            Device = null;
        }
    }
}
