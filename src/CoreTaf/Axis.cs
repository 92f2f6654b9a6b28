/*
 * Names an axis, horizontal or vertical, with NONE as the zero value.
 */
namespace CoreTaf
{
    public enum Axis : int
    {
        NONE,
        HORIZONTAL,
        VERTICAL
    }
}
