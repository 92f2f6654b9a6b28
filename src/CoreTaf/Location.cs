/*
 * LocationFlags gives each side and corner its own bit so they combine. Location lists the eight
 * directions clockwise from top left.
 */
using System;

namespace CoreTaf
{
    [Flags]
    public enum LocationFlags : int
    {
        NONE = 0,

        TOP = 1 << 0,
        RIGHT = 1 << 1,
        BOTTOM = 1 << 2,
        LEFT = 1 << 3,

        TOP_LEFT = 1 << 4,
        TOP_RIGHT = 1 << 5,
        BOTTOM_RIGHT = 1 << 6,
        BOTTOM_LEFT = 1 << 7,
    }

    public enum Location : int
    {
        TOP_LEFT,
        TOP,
        TOP_RIGHT,
        RIGHT,
        BOTTOM_RIGHT,
        BOTTOM,
        BOTTOM_LEFT,
        LEFT,

        /// <summary>
        /// COUNT is 8, the number of directions above it.
        /// </summary>
        COUNT,
        NONE
    }
}
