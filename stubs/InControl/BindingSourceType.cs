// Replacement of the InControl input library, written from the game's callers: which kind of source a binding is.
namespace InControl
{
    public enum BindingSourceType
    {
        None = 0,
        DeviceBindingSource,
        KeyBindingSource,
        MouseBindingSource,
        UnknownDeviceBindingSource
    }
}
