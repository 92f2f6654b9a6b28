/*
 * A weapon with a type, an owner, damage, a settable chain, a destroyed flag and a tile.
 */
using UnityEngine;

public interface IWeapon
{
    WeaponType WeaponType{ get; }
    TileBehaviour Owner { get; }
    int Damage { get; }

    Chain Chain { get; set; }
    bool ItIsDestroyed { get; }

    Point Tile { get; }
}
