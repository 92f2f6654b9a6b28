/*
 * Builds one player's InControl action set: eight button actions plus a two-axis Direction made
 * from four directional actions. Gamepad defaults are added in every case, and keyboard defaults
 * only when no device is given and the platform is not a console. With a device, the set listens
 * for its detachment; a detach records the tick and subscribes to attach and update events. An
 * attach in that same tick cancels the pending detach. Otherwise the next update clears Device and
 * raises OnDeviceDetached. Dispose removes every listener the class may have added.
 */
using InControl;
using UnityEngine;
using UnityEngine.Events;

public class BombslingerActionSet : InControl.PlayerActionSet {
    public class DetachDeviceEvent : UnityEvent<BombslingerActionSet> { }

    private PlayerAction directionLeft;
    private PlayerAction directionRight;
    private PlayerAction directionUp;
    private PlayerAction directionDown;

    /// <summary>
    /// These two fields hold the pending-detach flag and the InputManager tick when the detach was
    /// seen; attach events are compared against that tick.
    /// </summary>
    private bool detachDevice;
    private ulong detachTick;

    public Player.ID PlayerID { get; private set; }
    public PlayerAction UseBomb { get; private set; }
    public PlayerAction UseSpecial { get; private set; }
    public PlayerAction UseAbility { get; private set; }
    public PlayerAction UseConsumable { get; private set; }
    public PlayerAction Interact { get; private set; }
    public PlayerAction Command { get; private set; }
    public PlayerAction LeftBumper { get; private set; }
    public PlayerAction RightBumper { get; private set; }
    public PlayerTwoAxisAction Direction { get; private set; }
    public DetachDeviceEvent OnDeviceDetached { get; private set; }


    /// <summary>
    /// Every action must exist before CreateTwoAxisPlayerAction pairs the four directional ones,
    /// passed as negative X, positive X, negative Y, positive Y, and before any bindings are added.
    /// </summary>
    public BombslingerActionSet(Player.ID player_id, InputDevice input_device) {
        this.OnDeviceDetached = new DetachDeviceEvent();

        this.UseBomb = CreatePlayerAction("Use Bomb");
        this.UseSpecial = CreatePlayerAction("Use Special");
        this.UseAbility = CreatePlayerAction("Use Abilty");
        this.UseConsumable = CreatePlayerAction("Use Consumable");
        this.Interact = CreatePlayerAction("Interact");
        this.Command = CreatePlayerAction("Command");
        this.LeftBumper = CreatePlayerAction("Left Bumper");
        this.RightBumper = CreatePlayerAction("Right Bumper");

        this.directionLeft = CreatePlayerAction("Direction Left");
        this.directionRight = CreatePlayerAction("Direction Right");
        this.directionUp = CreatePlayerAction("Direction Up");
        this.directionDown = CreatePlayerAction("Direction Down");
        this.Direction = CreateTwoAxisPlayerAction(
            this.directionLeft, this.directionRight, this.directionUp, this.directionDown
        );

        // Gamepad defaults are added even when no device is given, so a keyboard set still carries
        // them.
        this.SetupJoystickBindings();

        // Null and InputDevice.Null both mean no dedicated device: Device is not assigned, and no
        // detach listener is registered.
        if (input_device == null || input_device == InputDevice.Null) {
            if (!Application.isConsolePlatform) {
                SetupKeyboardBindings();
            }
        } else {
            this.Device = input_device;
            // Only the detach listener is added here; the attach and update listeners are added
            // only after this device detaches.
            InputManager.OnDeviceDetached += this.HandleDeviceDetached;
        }
    }

    /// <summary>
    /// Removing a handler that was never added does nothing in C# events, so all three are removed
    /// unconditionally.
    /// </summary>
    public void Dispose() {
        if (this.OnDeviceDetached != null) {
            this.OnDeviceDetached.RemoveAllListeners();
        }

        InputManager.OnDeviceDetached -= this.HandleDeviceDetached;
        InputManager.OnDeviceAttached -= this.HandleDeviceAttached;
        InputManager.OnUpdate -= this.Update;
    }

    private void SetupJoystickBindings() {
        // Action1 is bound to both UseBomb and Interact, so one press drives both actions.
        this.UseBomb.AddDefaultBinding(InputControlType.Action1);
        this.UseSpecial.AddDefaultBinding(InputControlType.Action3);
        this.UseAbility.AddDefaultBinding(InputControlType.Action4);
        this.UseConsumable.AddDefaultBinding(InputControlType.Action2);
        this.Interact.AddDefaultBinding(InputControlType.Action1);
        this.Command.AddDefaultBinding(InputControlType.Command);
        this.LeftBumper.AddDefaultBinding(InputControlType.LeftBumper);
        this.RightBumper.AddDefaultBinding(InputControlType.RightBumper);

        // The stick and the d-pad feed the same directional action, so either one moves Direction.
        this.directionLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
        this.directionLeft.AddDefaultBinding(InputControlType.DPadLeft);

        this.directionRight.AddDefaultBinding(InputControlType.LeftStickRight);
        this.directionRight.AddDefaultBinding(InputControlType.DPadRight);

        this.directionUp.AddDefaultBinding(InputControlType.LeftStickUp);
        this.directionUp.AddDefaultBinding(InputControlType.DPadUp);

        this.directionDown.AddDefaultBinding(InputControlType.LeftStickDown);
        this.directionDown.AddDefaultBinding(InputControlType.DPadDown);
    }

    private void SetupKeyboardBindings() {
        // Key values are copied from the session settings at construction; later changes to those
        // settings do not reach this set.
        this.UseBomb.AddDefaultBinding(GALNOTIA.Session.Settings.BombKey);
        this.UseSpecial.AddDefaultBinding(GALNOTIA.Session.Settings.SpecialKey);
        this.UseAbility.AddDefaultBinding(GALNOTIA.Session.Settings.AbilityKey);
        this.UseConsumable.AddDefaultBinding(GALNOTIA.Session.Settings.ConsumableKey);
        this.Interact.AddDefaultBinding(GALNOTIA.Session.Settings.BombKey);
        this.Command.AddDefaultBinding(Key.Escape);
        // TimerKeys needs at least two entries and MovementKeys at least four, in the order up 0,
        // left 1, down 2, right 3.
        this.LeftBumper.AddDefaultBinding(GALNOTIA.Session.Settings.TimerKeys[0]);
        this.RightBumper.AddDefaultBinding(GALNOTIA.Session.Settings.TimerKeys[1]);

        this.directionLeft.AddDefaultBinding(GALNOTIA.Session.Settings.MovementKeys[1]);
        this.directionRight.AddDefaultBinding(GALNOTIA.Session.Settings.MovementKeys[3]);
        this.directionUp.AddDefaultBinding(GALNOTIA.Session.Settings.MovementKeys[0]);
        this.directionDown.AddDefaultBinding(GALNOTIA.Session.Settings.MovementKeys[2]);
    }

    /// <summary>
    /// Adds ArcadeButton sources as regular, non-default bindings to four actions; UseConsumable,
    /// Command, the bumpers and the directions get none.
    /// </summary>
    private void SetupArcadeBindings() {
        this.UseBomb.AddBinding(new ArcadeButton("Arcade Bomb"));
        this.UseSpecial.AddBinding(new ArcadeButton("Arcade Special"));
        this.UseAbility.AddBinding(new ArcadeButton("Arcade Ability"));
        this.Interact.AddBinding(new ArcadeButton("Arcade Interact"));
    }

    private void HandleDeviceDetached(InputDevice input_device) {
        // Detaches of other devices are ignored. Clearing Device is deferred to Update so that an
        // attach in the same tick can still cancel it.
        if (this.Device == input_device) {
            this.detachDevice = true;
            this.detachTick = InputManager.CurrentTick;
            InputManager.OnDeviceAttached += this.HandleDeviceAttached;
            InputManager.OnUpdate += this.Update;
        }
    }

    private void HandleDeviceAttached(InputDevice input_device) {
        // Only an attach in the exact tick of the detach counts; attaches in later ticks change
        // nothing.
        if (InputManager.CurrentTick == this.detachTick) {
            // Workaround: some virtual devices are detached and immediately reattached within the same tick.
            // Keep the device when the reattached one has the same joystick id.

            UnityInputDevice detached_input_device = this.Device as UnityInputDevice;
            UnityInputDevice attached_input_device = input_device as UnityInputDevice;

            if (attached_input_device != null && detached_input_device != null &&
                attached_input_device.JoystickId == detached_input_device.JoystickId) {
                this.Device = input_device;
            }

            // Any same-tick attach clears the pending flag, whether or not the device was swapped
            // in above.
            this.detachDevice = false;
        }
    }

    private void Update(ulong tick, float delta_time) {
        // The flag is cleared first, so a single detach raises the event at most once.
        if (this.detachDevice) {
            this.detachDevice = false;
            this.Device = null;
            this.OnDeviceDetached.Invoke(this);
        }

        // The listeners stay subscribed while updates still report the detach tick, so a same-tick
        // attach can still arrive; the first update with a later tick removes both.
        if (tick != this.detachTick) {
            InputManager.OnDeviceAttached -= this.HandleDeviceAttached;
            InputManager.OnUpdate -= this.Update;
        }
    }
}
