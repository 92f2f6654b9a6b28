/*
 * Abstract InControl action set that declares private PlayerAction slots for standard gamepad
 * controls. It exposes read-only getters for the four action buttons, the triggers, the bumpers,
 * Command and the d-pad; the stick slots have no getter.
 */
using InControl;

public abstract class GamepadActionSet : PlayerActionSet {
    private PlayerAction action1;
    private PlayerAction action2;
    private PlayerAction action3;
    private PlayerAction action4;

    private PlayerAction leftTrigger;
    private PlayerAction leftBumper;

    private PlayerAction rightTrigger;
    private PlayerAction rightBumper;

    private PlayerAction command;

    private PlayerAction leftStickUp;
    private PlayerAction leftStickRight;
    private PlayerAction leftStickDown;
    private PlayerAction leftStickLeft;

    private PlayerAction rightStickUp;
    private PlayerAction rightStickRight;
    private PlayerAction rightStickDown;
    private PlayerAction rightStickLeft;

    private PlayerAction dPadUp;
    private PlayerAction dPadRight;
    private PlayerAction dPadDown;
    private PlayerAction dPadLeft;

    /// <summary>
    /// Each getter returns its private field as it stands.
    /// </summary>
    public PlayerAction Action1 { get { return this.action1; } }
    public PlayerAction Action2 { get { return this.action2; } }
    public PlayerAction Action3 { get { return this.action3; } }
    public PlayerAction Action4 { get { return this.action4; } }

    public PlayerAction LeftTrigger { get { return this.leftTrigger; } }
    public PlayerAction LeftBumper { get { return this.leftBumper; } }
    public PlayerAction RightTRigger { get { return this.rightTrigger; } }
    public PlayerAction RightBumper { get { return this.rightBumper; } }

    public PlayerAction Command { get { return this.command; } }

    public PlayerAction DPadUp { get { return this.dPadUp; } }
    public PlayerAction DPadRight { get { return this.dPadRight; } }
    public PlayerAction DPadDown { get { return this.dPadDown; } }
    public PlayerAction DPadLeft { get { return this.dPadLeft; } }


    public void ApplyBindings(IActionSetBindings bindings) {
    }
}
