// Replacement of the InControl input library, written from the game's callers: what kind of device a binding
// reads.
namespace InControl
{
    public enum InputDeviceClass
    {
        Unknown = 0,
        Keyboard,
        Mouse,
        Controller
    }
}
