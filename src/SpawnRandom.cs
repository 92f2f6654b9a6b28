/*
 * Scatters a set number of randomly typed spawnables over the room's floor tiles. The first Spawn
 * fixes the layout: which tiles are used and which prefab goes on each. Later Spawn calls reuse
 * that layout and recreate the instances. An entry whose instance is disposed is removed, so it
 * does not come back on the next Spawn. Unspawn destroys the instances but keeps the layout, while
 * Clone copies only the settings, so the clone builds a new layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpawnRandom : ISpawner
{
    #region Datastructures
    /// <summary>
    /// Links one chosen tile and prefab with the object now spawned there, if any.
    /// </summary>
    class SpawnablePrefab
    {
        public SpawnablePrefabBase spawnablePrefab;
        public TileBehaviour instance;
        public Point tile;
    }
    #endregion

    #region Fields

    [SerializeField]
    SpawnableType[] spawnableTypeTable;

    [SerializeField]
    int spawnCount;


    /// <summary>
    /// Not serialized, so it is built on the first Spawn and lives only as long as this object.
    /// </summary>
    List<SpawnablePrefab> spawnablePrefabTable;
    #endregion


    #region Properties
    public bool ItIsEnemySpawner
    {
        get { return false; }
    }
    #endregion


    #region Methods
    void OnDestroy()
    {
        if (spawnablePrefabTable != null)
        {
            foreach (SpawnablePrefab spawnable in spawnablePrefabTable)
            {
                spawnable.instance = null;
            }
        }
    }

    public void Initialize(Room room)
    {
    }

    public void Spawn(Room room, Transform parent)
    {
        if (spawnableTypeTable != null && spawnableTypeTable.Length > 0)
        {
            if (spawnablePrefabTable == null)
            {
                List<Point> availableTiles = new List<Point>();
                for (int i = 0; i < room.TileTable.Length; i++)
                {
                    if (room.TileTable[i] == TileType.FLOOR)
                    {
                        // Converts the row-major index to coordinates; for example, index 13 in a
                        // room of width 5 gives (3, 2).
                        availableTiles.Add(new Point(i % room.Width, i/room.Width));
                    }
                }

                spawnablePrefabTable = new List<SpawnablePrefab>();
                // Cuts the floor tiles into spawnCount equal runs in scan order and takes the
                // middle of each. For example, 20 floor tiles and 4 spawns give zoneSize 5 and
                // offset 2, so tiles 2, 7, 12 and 17 are used.
                int zoneSize = availableTiles.Count/spawnCount;
                int offset = zoneSize / 2;
                for (int i =0; i < spawnCount; i++)
                {
                    SpawnablePrefab spawnablePrefab = new SpawnablePrefab();
                    spawnablePrefab.tile = availableTiles[(i * zoneSize) + offset];
                    // Each slot draws its own type, so one layout can mix several types.
                    spawnablePrefab.spawnablePrefab = SpawnableManager.Instance.GetSpawnablePrefab(spawnableTypeTable[UnityEngine.Random.Range(0, spawnableTypeTable.Length)]);
                    spawnablePrefabTable.Add(spawnablePrefab);
                }
            }

            foreach (SpawnablePrefab spawnable in spawnablePrefabTable)
            {
                TileBehaviour instance = spawnable.spawnablePrefab.Instantiate();

                // Lets a disposed instance remove its entry, so that slot stays empty on later
                // Spawn calls.
                instance.onDispose.AddListener(OnDisposeInstance);

                instance.transform.parent = parent;
                if (instance != null)
                {
                    instance.Initialize(room, spawnable.tile);
                }

                spawnable.instance = instance;
            }
        }
    }

    public void Unspawn()
    {
        for (int i = 0; i < spawnablePrefabTable.Count; i++)
        {
            SpawnablePrefab spawnable = spawnablePrefabTable[i];
            if (spawnable.instance != null)
            {
                GameObject.Destroy(spawnable.instance.gameObject);
                spawnable.instance = null;
            }
        }
    }

    public void Dispose()
    {
        for (int i = 0; i < spawnablePrefabTable.Count; i++)
        {
            SpawnablePrefab spawnable = spawnablePrefabTable[i];
            if (spawnable.instance != null)
            {
                GameObject.Destroy(spawnable.instance.gameObject);
                spawnable.instance = null;
            }
            // Unlike Unspawn, this also drops the prefab references, so the entries cannot be
            // spawned again.
            spawnable.spawnablePrefab = null;
        }
    }

    public ISpawner Clone()
    {
        return new SpawnRandom
        {
            spawnableTypeTable = spawnableTypeTable.DeepClone(),
            spawnCount = spawnCount,
        };
    }

    public void OnDisposeInstance(TileBehaviour sender)
    {
        for (int i= 0; i < spawnablePrefabTable.Count; i++)
        {
            SpawnablePrefab spawnable = spawnablePrefabTable[i];
            if(spawnable.instance == sender)
            {
                // Stops after the first match, since each instance belongs to exactly one entry.
                spawnablePrefabTable.RemoveAt(i);
                break;
            }
        }
    }
    #endregion
}
