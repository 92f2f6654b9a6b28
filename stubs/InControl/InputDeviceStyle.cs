// Replacement of the InControl input library, written from the game's callers: the look of a device, for prompts.
namespace InControl
{
    public enum InputDeviceStyle
    {
        Unknown = 0,
        XboxOne,
        PlayStation4,
        NintendoSwitch
    }
}
