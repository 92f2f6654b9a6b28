/// <summary>
/// Spawns a destructible entity; when that entity is disposed, it can drop an item pickup on the
/// same tile, and the spawner then removes itself from the room.
/// </summary>
public class DestructibleSpawner : SpawnSingle
{
    #region Fields
    bool itSpawnsItem;
    ItemType itemToSpawn;
    #endregion

    public DestructibleSpawner(Point tile) : base(SpawnableType.DESTRUCTIBLE_ENTITY, tile)
    {
        itSpawnsItem = false;
    }

    public void SetItemToSpawn(ItemType item_to_spawn)
    {
        itSpawnsItem = true;
        itemToSpawn = item_to_spawn;
    }

    /// <summary>
    /// Called through the onDispose listener that SpawnSingle.SpawnInternal attaches; the pickup
    /// spawner is added to the room before this spawner removes itself.
    /// </summary>
    protected override void OnDisposeInstance(TileBehaviour sender)
    {
        if (itSpawnsItem)
        {
            PickupSpawner pickupSpawner = new PickupSpawner(itemToSpawn, Tile);
            pickupSpawner.Initialize(room);
            pickupSpawner.Spawn(room, null);
            room.AddSpawner(pickupSpawner);
        }

        room.RemoveSpawner(this);
    }
}
