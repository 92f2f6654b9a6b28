// Replacement of the InControl input library, written from the game's callers: the named controls of a gamepad
// that device bindings refer to.
namespace InControl
{
    /// <summary>
    /// A control of a gamepad. Stick directions are separate controls that read 0 to 1 each.
    /// </summary>
    public enum InputControlType
    {
        None = 0,
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        LeftStickButton,
        RightStickUp,
        RightStickDown,
        RightStickLeft,
        RightStickRight,
        RightStickButton,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        LeftTrigger,
        RightTrigger,
        LeftBumper,
        RightBumper,
        Action1,
        Action2,
        Action3,
        Action4,
        Command,
        Back,
        Start,
        Select,
        Home,
        Menu
    }
}
