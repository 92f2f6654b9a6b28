/*
 * Spawns an explosive barrel or, when the prefab is not a barrel, a debris object, and marks the
 * room tile to match; unspawning sets the tile back to floor.
 */
using UnityEngine;

public class BarrelSpawner : SpawnSingle
{
    int flamePower;

    public BarrelSpawner(SpawnableType spawnable_type, Point tile, int flame_power) : base(spawnable_type, tile)
    {
        this.flamePower = flame_power;
    }

    protected override TileBehaviour SpawnInternal(Room room)
    {
        TileBehaviour explosive = base.SpawnInternal(room);

        ExplosiveBarrel barrel = explosive as ExplosiveBarrel;
        if (barrel != null)
        {
            // The flame power given to the constructor is passed to the barrel only here, after
            // the base class has instantiated and placed it.
            barrel.Initialize(null, Tile, flamePower);
            room.SetTileType(Tile.x, Tile.y, TileType.BARREL);
        }
        else
        {
            room.SetTileType(Tile.x, Tile.y, TileType.DEBRIS);
        }

        return explosive;
    }

    public override void Unspawn()
    {
        base.Unspawn();
        room.SetTileType(Tile.x, Tile.y, TileType.FLOOR);
    }
}
