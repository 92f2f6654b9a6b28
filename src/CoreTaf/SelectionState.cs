/*
 * Names selection states: normal, highlighted, pressed and disabled.
 */
namespace CoreTaf
{
    public enum SelectionState
    {
        Normal,
        Highlighted,
        Pressed,
        Disabled
    } 
}
