/*
 * Serves spawnable prefab assets by type from a container loaded from Resources, and builds item
 * pickups for two pickup types.
 */
using UnityEngine;


public class SpawnableManager
{
    #region Fields

    static SpawnableManager instance;

    SpawnablePrefabContainer spawnableTable;

    #endregion

    #region Constructor
    private SpawnableManager()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Created on first access, with no container; Initialize must load the container before
    /// GetSpawnablePrefab is used.
    /// </summary>
    public static SpawnableManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SpawnableManager();
            }

            return instance;
        }
    }

    #endregion

    #region Methods
    public void Initialize(string spawnable_path, string item_path)
    {
        spawnableTable = Resources.Load<SpawnablePrefabContainer>(spawnable_path);
    }

    /// <summary>
    /// Only BOMB_UP and FLAME_UP give a pickup; every other type returns null.
    /// </summary>
    public TileBehaviour GetPickupPrefab(SpawnableType type)
    {
        switch (type)
        {
            case SpawnableType.BOMB_UP:
                return ItemManager.Instance.GetItemPickup(ItemType.BOMB_UP, true);
            case SpawnableType.FLAME_UP:
                return ItemManager.Instance.GetItemPickup(ItemType.FLAME_UP, true);
        }

        return null;
    }

    public SpawnablePrefabBase GetSpawnablePrefab(SpawnableType type)
    {
        // Returns the container's first entry of that type, or null when there is none.
        return spawnableTable.GetSpawnablePrefab(type);
    }
    #endregion

}
