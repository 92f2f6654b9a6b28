/*
 * Flags for explosives: each value is its own bit, so values combine bitwise in a byte.
 */
using System;

namespace CoreTaf.Items
{
    [Flags]
    public enum ExplosiveType : byte
    {
        Nothing = 1,
        POWER = 2,
        NITRO = 4,
        EXPLOSIVE = 8,
        Indestructible = 16,
        SeekingActorOnly = 32,
        Unthrowable = 64
    }
}
