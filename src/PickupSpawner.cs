/*
 * Places an item pickup on a tile and keeps the room's spawner list in step with it.
 * Initialize(room) looks up the item from its type unless one was given, and Initialize(room,
 * instance) adopts a pickup that already exists. Spawn creates the pickup, so one of the
 * Initialize methods must run first to set the room and item. Collecting the pickup (dispose)
 * removes the spawner from the room. A pickup destroyed without being disposed instead has its
 * current item copied back, so a later Spawn recreates that item.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PickupSpawner : ISpawner
{
    #region Fields

    /// <summary>
    /// Serialized together with the tile; the room and item are rebuilt at run time by Initialize.
    /// </summary>
    [SerializeField]
    ItemType itemType;

    [SerializeField]
    Point tile;

    [System.NonSerialized]
    Room room;

    [System.NonSerialized]
    Item item;

    [System.NonSerialized]
    bool itIsDisposed;

    #endregion

    #region Constructors
    public PickupSpawner()
    {

    }

    /// <summary>
    /// Keeps the given item object, so Initialize(room) skips the lookup by type.
    /// </summary>
    public PickupSpawner(Item item, Point tile) : this((ItemType)item.itemType, tile)
    {
        this.item = item;
    }

    public PickupSpawner(ItemType item_type, Point tile)
    {
        this.itemType = item_type;
        this.tile = tile;
    }
    #endregion

    #region Properties
    public ItemType Type
    {
        get { return itemType; }
    }
    public Point Tile
    {
        get { return tile; }
    }
    public Pickup Instance
    {
        get;
        private set;
    }

    public bool ItIsEnemySpawner
    {
        get { return false; }
    }
    #endregion

    #region Methods
    public void Initialize(Room room)
    {
        this.room = room;

        if (item == null)
        {
            item = ItemManager.Instance.GetItem(itemType);
        }
    }

    public void Initialize(Room room, Pickup instance)
    {
        this.room = room;
        this.item = instance.item;
        // The type is read from the adopted pickup, so a type set by the constructor is replaced.
        this.itemType = (ItemType)item.itemType;

        Instance = instance;
        Instance.onDispose.AddListener(OnDisposePickup);
        Instance.onDestroy.AddListener(OnDestroyPickup);
    }

    public void Spawn(Room room, Transform parent)
    {
        Instance = ItemManager.Instance.GetItemPickup(item, true);
        Instance.Initialize(room, tile);

        Instance.transform.parent = parent;
        Instance.onDispose.AddListener(OnDisposePickup);
        Instance.onDestroy.AddListener(OnDestroyPickup);
    }

    public void Unspawn()
    {
        // Destroys only the GameObject; Instance still refers to the destroyed pickup afterwards.
        if (Instance != null)
            GameObject.Destroy(Instance.gameObject);
    }

    public void Dispose()
    {
        Unspawn();
    }

    /// <summary>
    /// Copies only the type and tile; the clone needs Initialize before it can spawn.
    /// </summary>
    public ISpawner Clone()
    {
        return new PickupSpawner(itemType, tile);
    }
    #endregion

    #region EventHandler
    void OnDisposePickup(TileBehaviour sender)
    {
        room.RemoveSpawner(this);

        itIsDisposed = true;
    }

    void OnDestroyPickup(TileBehaviour sender)
    {
        // Skipped after a dispose, because a collected pickup's item should not come back.
        if(!itIsDisposed)
        {
            Pickup pickup = sender as Pickup;
            if(pickup != null)
            {
                item = pickup.item;
                itemType = (ItemType)pickup.item.itemType;
            }
        }
    }
    #endregion
}
