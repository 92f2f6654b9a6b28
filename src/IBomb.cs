/*
 * A weapon that adds a fuse type, a transform and timer ticks.
 */
using UnityEngine;

public interface IBomb : IWeapon
{
    FuseType Fuse { get; }
    Transform BombTransform { get; }

    int TimerTicks { get; }
}
