using UnityEngine;

/// <summary>
/// Places the prefab of one grid tile into the world and keeps its instance. A spawner whose
/// instance is disposed (a destroyed block, an exploded bomb) leaves its grid.
/// </summary>
public class TileSpawner
{
    private GameObject prefab;

    private TileGrid tileGrid;

    private TileBehaviour tileBehaviour;

    public TileSpawner(TileType tile_type, int x, int y)
    {
        TileType = tile_type;
        Tile = new Point(x, y);
    }

    public TileType TileType { get; protected set; }

    public Point Tile { get; private set; }

    public GameObject Prefab { get { return prefab; } }

    /// <summary>
    /// The placed object; null before Spawn and after it is destroyed.
    /// </summary>
    public GameObject Instance { get; private set; }

    public void Initialize(GameObject prefab)
    {
        this.prefab = prefab;
    }

    /// <summary>
    /// Places the prefab on its tile under the grid's TileParent. A hidden instance is shown
    /// again instead of placing a second one.
    /// </summary>
    public void Spawn(TileGrid tile_grid)
    {
        if (prefab == null)
        {
            return;
        }

        if (Instance != null)
        {
            Instance.SetActive(true);
            return;
        }

        tileGrid = tile_grid;

        Instance = tile_grid.TileParent != null ? Object.Instantiate(prefab, tile_grid.TileParent) : Object.Instantiate(prefab);
        Instance.transform.localPosition = new Vector3(Tile.x, 0.0f, Tile.y);

        InitializeInstance(tile_grid);

        tileBehaviour = Instance.GetComponent<TileBehaviour>();

        if (tileBehaviour != null && tileBehaviour.onDispose != null)
        {
            tileBehaviour.onDispose.AddListener(OnDisposeInstance);
        }
    }

    /// <summary>
    /// Hands the new instance its grid and tile.
    /// </summary>
    protected virtual void InitializeInstance(TileGrid tile_grid)
    {
        TileGridBehaviour tile_grid_behaviour = Instance.GetComponent<TileGridBehaviour>();

        if (tile_grid_behaviour != null)
        {
            tile_grid_behaviour.Initialize(tile_grid, Tile);
            return;
        }

        TileBehaviour tile_behaviour = Instance.GetComponent<TileBehaviour>();

        if (tile_behaviour != null)
        {
            tile_behaviour.Initialize(LevelManager.Instance.CurrentRoom, Tile);
        }
    }

    /// <summary>
    /// With destroy the instance is destroyed; otherwise it is hidden until the next Spawn.
    /// </summary>
    public void Unspawn(bool destroy)
    {
        if (Instance == null)
        {
            Instance = null;
            return;
        }

        if (destroy)
        {
            if (tileBehaviour != null && tileBehaviour.onDispose != null)
            {
                tileBehaviour.onDispose.RemoveListener(OnDisposeInstance);
            }

            Object.Destroy(Instance);
            Instance = null;
            tileBehaviour = null;
        }
        else
        {
            Instance.SetActive(false);
        }
    }

    /// <summary>
    /// Whether the tile may become tile_type. A placed tile behaviour decides (a block breaks
    /// instead); a plain instance or an unplaced tile always allows it.
    /// </summary>
    public bool ChangeTileType(TileType tile_type)
    {
        if (Instance == null)
        {
            return true;
        }

        TileGridBehaviour tile_grid_behaviour = Instance.GetComponent<TileGridBehaviour>();

        return tile_grid_behaviour == null || tile_grid_behaviour.ChangeTileType(tile_type);
    }

    /// <summary>
    /// Whether another spawner may take this tile. A placed tile behaviour decides; a plain
    /// instance (a wall, a pillar) keeps its tile.
    /// </summary>
    public bool ChangeTileSpawner(TileSpawner tile_spawner)
    {
        if (Instance == null)
        {
            return true;
        }

        TileGridBehaviour tile_grid_behaviour = Instance.GetComponent<TileGridBehaviour>();

        return tile_grid_behaviour != null && tile_grid_behaviour.ChangeTileSpawner(tile_spawner);
    }

    /// <summary>
    /// Destroys the instance and forgets the prefab.
    /// </summary>
    public void Dispose()
    {
        Unspawn(true);

        prefab = null;
    }

    private void OnDisposeInstance(TileBehaviour sender)
    {
        sender.onDispose.RemoveListener(OnDisposeInstance);

        if (tileGrid != null)
        {
            tileGrid.RemoveSpawner(this);
        }
    }
}
