/*
 * A spawner for one spawnable on one tile, the base for barrel and destructible spawners.
 * Initialize(room) looks the prefab up by type, and Initialize(room, prefab) takes a prefab
 * directly; either must run before Spawn. At run time Spawn goes through the virtual
 * SpawnInternal, which subclasses extend, and subscribes to the instance's dispose so the spawner
 * leaves the room. Outside run time it only shows the editor icon on a bare GameObject. Enemies
 * and fire patches mark their tile as ENEMY in the room when initialized.
 */
using System;
using UnityEngine;


[System.Serializable]
public class SpawnSingle : ISpawner
{
    #region Fields


    [SerializeField]
    SpawnableType type;

    /// <summary>
    /// Serialized alongside tile; the Tile property returns it when it is not the default point.
    /// </summary>
    [SerializeField]
    Point spawnPoint;

    [SerializeField]
    Point tile;
    

    [System.NonSerialized]
    protected SpawnablePrefabBase spawnablePrefab;

    [System.NonSerialized]
    protected TileBehaviour prefab;

    [System.NonSerialized]
    protected Room room;
    #endregion


    #region Constructor
    public SpawnSingle()
    { }


    public SpawnSingle(SpawnableType spawnable_type, Point tile)
    {
        type = spawnable_type;
        this.tile = tile;
    }

    ~SpawnSingle()
    {
    }
    #endregion


    #region Properties
    public SpawnableType Type
    {
        get { return type; }
    }
    public Point Tile
    {
        get {
            // Spawning and Initialize use the tile field itself, not this property.
            if(spawnPoint != default(Point))
            {
                return spawnPoint;
            }

            return tile;
        }
    }

    public SpawnablePrefabBase SpawnablePrefab
    {
        get { return spawnablePrefab; }
    }

    public TileBehaviour Instance
    {
        get;
        private set;
    }

    public GameObject EditorInstance
    {
        get;
        protected set;
    }

    public bool ItIsEnemySpawner
    {
        get {
            // Checked in order: the prefab asset's own flag, then the component type (an Enemy
            // that is not a FirePatch), then the fixed list of enemy types below.
            if (spawnablePrefab != null)
                return spawnablePrefab.isEnemy;

            if(prefab != null)
                return prefab is Enemy && !(prefab is FirePatch);

            switch(Type) {
                case SpawnableType.WOLF:
                case SpawnableType.TRAPPER:
                case SpawnableType.BOAR:
                case SpawnableType.FARMER:
                case SpawnableType.GOAT:
                case SpawnableType.TORCHTHROWER:
                case SpawnableType.PYJAMAFARMER:
                case SpawnableType.EVILGOAT:
                case SpawnableType.SHAMANTHUNDER:
                case SpawnableType.BANDIT:
                case SpawnableType.COYOTE:
                case SpawnableType.GATLINGGUN:
                case SpawnableType.GOLD_DIGGER:
                case SpawnableType.REDNECK:
                    return true;

                default:
                    return false;
            }
        }
    }
    #endregion


    #region Methods
    public void Initialize(Room room)
    {
        this.room = room;

        spawnablePrefab = SpawnableManager.Instance.GetSpawnablePrefab(type);
        if (spawnablePrefab == null)
        {
            // With no prefab found, the spawner stays without one, and SpawnRuntime then logs the
            // tile and spawns nothing.
            Debug.Log("FAIL! -> " + type);
            return;
        }

        if (spawnablePrefab.isEnemy || spawnablePrefab.type == SpawnableType.FIREPATCH)
        {
            // Records in the room's tile table that this tile holds an enemy.
            room.SetTileType(tile.x, tile.y, TileType.ENEMY);
        }
    }

    public void Initialize(Room room, TileBehaviour prefab)
    {
        this.room = room;
        this.prefab = prefab;

        // Unlike the other overload, a fire patch is marked only when its component is an Enemy.
        if (prefab is Enemy)
        {
            room.SetTileType(tile.x, tile.y, TileType.ENEMY);
        }
    }

    public void Spawn(Room room, Transform parent)
    {
        // Only run time creates a real instance; otherwise just the icon is shown.
        if(LevelManager.Instance.IsRuntime)
        {
            SpawnRuntime(room, parent);
        } else
        {
            SpawnEditor(parent);
        }
    }

    void SpawnRuntime(Room room, Transform parent)
    {
        if (spawnablePrefab == null && prefab == null)
        {
            Debug.Log(Tile);
            return;
        }

        Instance = SpawnInternal(room);

        Instance.transform.parent = parent;
    }

    void SpawnEditor(Transform parent)
    {
        EditorInstance = new GameObject();

        // Uses the icon from whichever source Initialize set.
        EditorInstance.AddComponent<SpriteRenderer>().sprite = spawnablePrefab != null ? spawnablePrefab.editorIcon : prefab.editorIcon;

        EditorInstance.transform.parent = parent;
    }

    public ISpawner Clone()
    {
        // A tile of (0,0) counts as unset, so the clone takes spawnPoint as its tile.
        if(tile == new Point(0,0))
        {
            return new SpawnSingle(type, spawnPoint);
        }

        return new SpawnSingle(type, tile);
    }

    protected virtual TileBehaviour SpawnInternal(Room room)
    {
        TileBehaviour tileBehaviour;

        if (spawnablePrefab != null)
        {
            tileBehaviour = spawnablePrefab.Instantiate();
        } else
        {
            tileBehaviour = GameObject.Instantiate(prefab);
        }

        tileBehaviour.Initialize(room, tile);
        // The subscription is what removes this spawner from the room when its object is disposed.
        tileBehaviour.onDispose.AddListener(OnDisposeInstance);

        return tileBehaviour;
    }


    public virtual void Unspawn()
    {
        // Only forgets the run-time instance without destroying it; only the editor icon object is
        // destroyed here.
        Instance = null;
        if (this.EditorInstance != null)
        {
            GameObject.Destroy(this.EditorInstance);
            this.EditorInstance = null;
        }
    }

    public void Dispose()
    {
        Unspawn();

        // Keeps spawnablePrefab, so only the prefab given directly is dropped.
        this.prefab = null;
    }

    protected virtual void OnDisposeInstance(TileBehaviour sender)
    {
        room.RemoveSpawner(this);
    }

    #endregion

}
