using System;
using UnityEngine;
using System.Collections.Generic;
using Utility.Memory;

/// <summary>
/// Stores tiles row by row: the tile at (x, y) lives at index y * width + x. Spawners, overrides
/// and counters exist only after Initialize.
/// </summary>
[Serializable]
public class TileGrid
{
    [SerializeField]
    private TileType[] tileTable;

    [SerializeField]
    private int width;

    [SerializeField]
    private int height;

    [SerializeField]
    private int padding;

    protected TileSpawner[] tileSpawnerTable;

    private TilesetResource tileset;

    private GameObject waterPlane;

    private Dictionary<int, TileType> tileOverrideTable;

    public TileGrid()
    {

    }

    public TileGrid(TileType[] tile_table, int width, int height, int padding)
    {
        this.tileTable = tile_table;
        this.width = width;
        this.height = height;
        this.padding = padding;
    }

    public TileType[] TileTable { get { return tileTable; } }

    public int Width { get { return width; } }

    public int Height { get { return height; } }

    public int Padding { get { return padding; } }

    public Rect PlayArea { get; private set; }

    public TileSpawner[] TileSpawnerTable { get { return tileSpawnerTable; } }

    public Transform TileParent { get; set; }

    public int DestructibleCount { get; private set; }

    public int BronzeChestCount { get; private set; }

    public int SilverChestCount { get; private set; }

    public int IndestructibleItemChest { get; private set; }

    /// <summary>
    /// Returns NONE for any position IsValidIndex rejects.
    /// </summary>
    public TileType GetTileType(int x, int y)
    {
        int index;

        TileType tile_type = TileType.NONE;

        if (IsValidIndex(x, y, out index))
        {
            tile_type = tileTable[index];
        }

        return tile_type;
    }

    /// <summary>
    /// Gets a neighborhood of tiles around the given [x,y] position with given 'depth' (defaulted to 1)
    /// </summary>
    ///<example> The following grid has depth 1 against the 4,4 position marked as 'o'
    ///
    /// X X X X X
    /// X x x x X  
    /// X x o x X
    /// X x x x X
    /// X X X X X
    /// 
    ///</example>. Results returned left to right; bottom to top
    public TileType[,] GetTileNeighborhood(int x, int y, int depth = 1)
    {
        int index;

        // Returns null when depth is below 1 or the centre is out of range. The result is indexed
        // [column, row], so with depth 1, result[0, 0] is (x - 1, y - 1) and result[1, 1] is the
        // centre.
        if (depth > 0 && IsValidIndex(x, y, out index))
        {
            // Generate a square table. 
            // Tiles outside the grid keep their default value
            int l = 1 + depth * 2; // Always odd; ( Depth MUST be a natural number )
            TileType[,] result = new TileType[l, l];

            for (int j = 0, step_y = -depth; step_y <= depth; step_y++, j++)
            {
                int y_pos = y + step_y; // neighbour position

                for (int i = 0, step_x = -depth; step_x <= depth; step_x++, i++)
                {
                    int x_pos = x + step_x;

                    // Each axis is checked on its own because the flat index wraps. With x = 0,
                    // the neighbour x - 1 would otherwise read the last tile of the previous row.
                    if (-1 < y_pos && y_pos < height && -1 < x_pos && x_pos < width)
                    {
                        result[i, j] = tileTable[width * (y + step_y) + (x + step_x)];
                    }
                }
            }

            return result;
        }

        return null;
    }

    /// <summary>
    /// This method populates the neighborhood table with the neighbours of (x,y) row after row.
    /// The 'neighborhood_table' MUST have a size of 3 x depth, where depth >= 3 is odd
    /// </summary>
    private void PopulateNeighborhoodRow(TileType[,] neighborhood_table, int tile_index, int tile_x, int row_index)
    {
        // Column 0 or 2 is left untouched at the left or right edge of the grid.
        if (tile_x > 0)
        {
            neighborhood_table[0, row_index] = tileTable[tile_index - 1];
        }

        neighborhood_table[1, row_index] = tileTable[tile_index];

        if (tile_x < width - 1)
        {
            neighborhood_table[2, row_index] = tileTable[tile_index + 1];
        }
    }

    /// <summary>
    /// Before Initialize, only the stored type changes. After it, an existing spawner can refuse
    /// the change unless it_is_forced. Returns false when the position is invalid or the change is
    /// refused.
    /// </summary>
    public bool SetTileType(int x, int y, TileType tile_type, bool it_is_forced = false, bool regenerate = false)
    {
        int index;

        if (IsValidIndex(x, y, out index))
        {
            // If spawners doesn't exists then SetTileType is being called before initialization
            if (tileSpawnerTable == null)
            {
                SetTileType(index, tile_type);

                return true;
            }

            // Otherwise the spawn is created at runtime
            TileSpawner spawner = tileSpawnerTable[index];

            // So if it is allowed or forced
            if (it_is_forced || spawner == null || spawner.ChangeTileType(tile_type))
            {
                // Clear spawner if exists
                if (spawner != null)
                {
                    // Removing the spawner first clears its slot and drops its counter.
                    // InitializeTile below counts the new type again.
                    RemoveSpawner(spawner);

                    if (regenerate)
                    {
                        spawner.Unspawn(false);
                    }
                }

                // Set tile type into grid
                SetTileType(index, tile_type);

                // Intialize new Tile Spawner
                spawner = InitializeTile(tileset.Prefab, tile_type, x, y);

                // Set new Tile Spawner into spawner grid
                tileSpawnerTable[index] = spawner;

                // Even if not forced; we being it back to regenerate all spawns; note we ignore return
                if (regenerate && spawner != null)
                {
                    spawner.Spawn(this);
                }

                return true;
            }
        }

        return false;
    }

    public void SetTileType(Point min, Point max, TileType tile_type, bool it_is_forced = false, bool regenerate = false)
    {
        // Both max bounds are exclusive: min (2, 3) and max (4, 5) change the four tiles x 2..3, y
        // 3..4.
        for (int y = min.y; y < max.y; y++)
        {
            for (int x = min.x; x < max.x; x++)
            {
                SetTileType(x, y, tile_type, it_is_forced, regenerate);
            }
        }
    }

    /// <summary>
    /// While a tile is overridden, the new type replaces the saved original instead of the visible
    /// type. It shows once the override is removed or Generate runs.
    /// </summary>
    private void SetTileType(int valid_index, TileType tile_type)
    {
        TileType type;

        if (tileOverrideTable != null && tileOverrideTable.TryGetValue(valid_index, out type))
        {
            tileOverrideTable[valid_index] = tile_type;
        }
        else
        {
            tileTable[valid_index] = tile_type;
        }
    }

    /// <summary>
    /// This method is useful for overriding tile_type for very special cases (Add very special tiles / and then remove once you want to go back)
    /// </summary>
    public void OverrideTileType(int x, int y, TileType tile_type)
    {
        int index;

        // Works only at runtime and needs Initialize to have created the override table. A second
        // override on the same tile keeps the first saved original.
        if (LevelManager.Instance.IsRuntime && IsValidIndex(x, y, out index))
        {
            TileType type;

            if (tileOverrideTable.TryGetValue(index, out type))
            {
                tileTable[index] = tile_type;
            }
            else
            {
                tileOverrideTable.Add(index, tileTable[index]);

                tileTable[index] = tile_type;
            }
        }
    }

    /// <summary>
    /// This method is useful for overriding tile_type for very special cases ( Add very special tiles / and then remove once you want to go back)
    /// </summary>
    public void RemoveOverrideTileType(int x, int y)
    {
        int index;

        // Restores the saved type in the table only; the tile's spawner is left as it is.
        if (tileOverrideTable != null && IsValidIndex(x, y, out index))
        {
            TileType type;

            if (tileOverrideTable.TryGetValue(index, out type))
            {
                tileOverrideTable.Remove(index);

                tileTable[index] = type;
            }
            else
            {
                Debug.LogWarning("Trying to remove override on tile [" + x + "," + y + "] which is not overriden");
            }
        }
    }

    /// <summary>
    /// Rebuilds spawners and counters from scratch. PlayArea spans every tile except NONE, WALL,
    /// PATH and ROOM_CONNECTION, grown by one tile on each side.
    /// </summary>
    public void Initialize(TilesetResource tileset)
    {
        int pos = 0;

        this.tileset = tileset;

        tileSpawnerTable = new TileSpawner[tileTable.Length];

        tileOverrideTable = new Dictionary<int, TileType>();

        DestructibleCount = 0;
        BronzeChestCount = 0;
        SilverChestCount = 0;
        IndestructibleItemChest = 0;

        Rect play_area = new Rect();
        // Bounds start inverted so the first counted tile sets both min and max. If no tile
        // counts, they stay near the float extremes.
        play_area.yMin = play_area.xMin = float.MaxValue;
        play_area.yMax = play_area.xMax = float.MinValue;

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                switch (tileTable[pos])
                {
                    case TileType.NONE:
                    case TileType.WALL:
                    case TileType.PATH:
                    case TileType.ROOM_CONNECTION:
                        break;

                    default:
                        if (x < play_area.xMin)
                        {
                            play_area.xMin = x;
                        }
                        if (play_area.xMax < x)
                        {
                            play_area.xMax = x;
                        }

                        if (y < play_area.yMin)
                        {
                            play_area.yMin = y;
                        }
                        if (play_area.yMax < y)
                        {
                            play_area.yMax = y;
                        }

                        break;
                }

                // Stays null where the tileset supplies no prefab for this position.
                tileSpawnerTable[pos] = InitializeTile(tileset.Prefab, tileTable[pos], x, y);

                pos++;
            }
        }

        // Example: counted tiles at x 2..5 and y 3..4 give xMin 1, xMax 6, yMin 2, yMax 5.
        play_area.xMin -= 1;
        play_area.yMin -= 1;
        play_area.xMax += 1;
        play_area.yMax += 1;

        PlayArea = play_area;
    }

    /// <summary>
    /// This method should be called when the level no longer requires this TileGrid. It clears some memory by getting rid of some information.
    /// </summary>
    public void Dispose()
    {
        foreach (TileSpawner spawner in tileSpawnerTable)
        {
            if (spawner != null)
            {
                // Destroy
                spawner.Dispose();
            }
        }
    }

    /// <summary>
    /// This method is intended to recreate changed areas in the grid.
    /// </summary>
    public void Update(Point min, Point max)
    {
        // Here max is inclusive and the range is clamped to the grid: min (-2, 0) and max (3, 3)
        // on a 10-wide grid cover x 0..3, y 0..3.
        int min_x = Mathf.Max(0, min.x);
        int min_y = Mathf.Max(0, min.y);
        int max_x = Mathf.Min(width, max.x + 1);
        int max_y = Mathf.Min(height, max.y + 1);

        // Editor only; it throws at runtime.
        if (LevelManager.Instance.IsRuntime)
        {
            throw new NotSupportedException();
        }

        for (int y = min_y, j = 0; y < max_y; y++, j++)
        {
            for (int x = min_x, i = 0; x < max_x; x++, i++)
            {
                int index = y * width + x;

                TileSpawner spawner = tileSpawnerTable[index];

                if (spawner != null)
                {
                    spawner.Unspawn(true);
                }

                spawner = InitializeTile(tileset.Prefab, tileTable[index], x, y);

                if (spawner != null)
                {
                    spawner.Spawn(this);
                }

                tileSpawnerTable[index] = spawner;
            }
        }
    }

    /// <summary>
    /// Do not use outside of this very object
    /// </summary>
    private TileSpawner InitializeTile(Tileset tileset, TileType tile_type, int x, int y)
    {
        TileSpawner spawner;

        // Force indestrucitble
        if (tile_type == TileType.CHEST_SPECIAL)
        {
            tile_type = TileType.CHEST_INDESTRUCTIBLE;

            // Change its type as it is really a indestructible one; this happens because we needed to decide the type once the level had been generated
            SetTileType(y * width + x, (TileType)ITEM.Chest.Indestructible.Coin);
        }

        // The prefab is chosen from the grid position, not from tile_type. With no prefab there is
        // no spawner and no counter changes.
        GameObject prefab = tileset.GetTilePrefab(this, x, y);

        if (prefab != null)
        {
            // Counters rise only when a spawner is created. Every indestructible chest variant
            // adds to IndestructibleItemChest.
            switch (tile_type)
            {
                case TileType.DESTRUCTIBLE:
                    DestructibleCount++;

                    spawner = new TileSpawner(tile_type, x, y);
                    break;

                case TileType.CHEST_COMMON:
                    BronzeChestCount++;

                    spawner = new TileSpawner(tile_type, x, y);
                    break;
                case TileType.CHEST_RARE:
                    SilverChestCount++;

                    spawner = new TileSpawner(tile_type, x, y);
                    break;

                case TileType.CHEST_INDESTRUCTIBLE:
                    IndestructibleItemChest++;

                    spawner = new ChestSpawner(TileType.CHEST_INDESTRUCTIBLE, x, y);
                    break;

                case TileType.CHEST_INDESTRUCTIBLE_COIN_SLOT:
                    IndestructibleItemChest++;

                    spawner = new ChestSpawner(TileType.CHEST_INDESTRUCTIBLE_COIN_SLOT, x, y);
                    break;

                case TileType.CHEST_INDESTRUCTIBLE_PINATA:
                    IndestructibleItemChest++;

                    spawner = new ChestSpawner(TileType.CHEST_INDESTRUCTIBLE_PINATA, x, y);
                    break;

                case TileType.CHEST_INDESTRUCTIBLE_TIMER:
                    IndestructibleItemChest++;

                    spawner = new ChestSpawner(TileType.CHEST_INDESTRUCTIBLE_TIMER, x, y);
                    break;

                default:
                    spawner = new TileSpawner(tile_type, x, y);
                    break;
            }

            // Initialize it
            spawner.Initialize(prefab);

            return spawner;
        }

        return null;
    }

    public TileSpawner GetTileSpawner(int x, int y)
    {
        int index;

        return IsValidIndex(x, y, out index) ? tileSpawnerTable[index] : null;
    }

    public bool SetTileSpawner(TileSpawner tile_spawner, bool it_sets_tile_type = true)
    {
        int index;

        // Uses the spawner's own Tile position. Counters are not changed here, and an existing
        // spawner can refuse the replacement.
        if (IsValidIndex(tile_spawner.Tile.x, tile_spawner.Tile.y, out index))
        {
            TileSpawner current_spawner = tileSpawnerTable[index];

            if (current_spawner == null || current_spawner.ChangeTileSpawner(tile_spawner))
            {
                tileSpawnerTable[index] = tile_spawner;

                if (it_sets_tile_type)
                {
                    tileTable[index] = tile_spawner.TileType;
                }

                return true;
            }
        }

        return false;
    }

    public void RemoveSpawner(TileSpawner tile_spawner)
    {
        int index;

        // Acts only when this exact spawner occupies its slot, so a repeated call does not
        // decrement twice.
        if (IsValidIndex(tile_spawner.Tile.x, tile_spawner.Tile.y, out index) && tile_spawner == tileSpawnerTable[index])
        {
            tileSpawnerTable[index] = null;

            switch (tile_spawner.TileType)
            {
                case TileType.DESTRUCTIBLE:
                    DestructibleCount--;

                    // Fires when the last destructible is removed.
                    if (DestructibleCount == 0)
                    {
                        GameEvent.Dispatch(GameEventType.ROOM_DESTRUCTIBLES_CLEARED);
                    }
                    break;
                case TileType.CHEST_COMMON:
                    BronzeChestCount--;
                    break;
                case TileType.CHEST_RARE:
                    SilverChestCount--;
                    break;
                case TileType.CHEST_SPECIAL:
                case TileType.CHEST_INDESTRUCTIBLE:
                case TileType.CHEST_INDESTRUCTIBLE_COIN_SLOT:
                case TileType.CHEST_INDESTRUCTIBLE_PINATA:
                case TileType.CHEST_INDESTRUCTIBLE_TIMER:
                    IndestructibleItemChest--;
                    break;
            }
        }
    }

    /// <summary>
    /// This method is here to prepare the class for special scenarios
    /// </summary>
    public void OnChestSpecialOpened()
    {
        IndestructibleItemChest--;
    }

    /// <summary>
    /// This method generates the level, therefore every spawn is placed into the world.
    /// </summary>
    public void Generate()
    {
        // Puts back the types saved by overrides before spawning, so each run starts from the
        // original layout. Spawners are kept.
        if (tileOverrideTable != null)
        {
            // Override TileType without desactivating spawners
            foreach (var item in tileOverrideTable)
            {
                tileTable[item.Key] = item.Value;
            }

            tileOverrideTable.Clear(); // No longer needed
        }

        foreach (var spawn in tileSpawnerTable)
        {
            if (spawn != null)
            {
                spawn.Spawn(this);
            }
        }

        // Do not instantiate a water plane if in main menu
        if (LevelManager.Instance.CurrentRoom == null || !LevelManager.Instance.CurrentRoom.ItIsIntro)
        {
            // Move the water plane (this is dirty hack)
            Rect bounds = new Rect(0, 0, Width, Height);
            // The plane is centred on the grid: Width 10 and Height 6 give (5, 3), scaled 10 x 6,
            // one unit below the tiles.
            int x_center = (int)(bounds.xMin + bounds.width / 2.0f);
            int y_center = (int)(bounds.yMin + bounds.height / 2.0f);

            GameObject prefab = tileset.Prefab.GetTilePrefab((TileType)ITEM.Wall.Waterfall);

            // Without a waterfall prefab, no plane is made.
            if (prefab == null)
            {
                return;
            }

            // ClearGeneration destroys this plane; GridGroup calls it before each Generate.
            waterPlane = GameObject.Instantiate(prefab);

            waterPlane.transform.localScale = new Vector3(Width, 1.0f, Height);
            waterPlane.transform.position = new Vector3(x_center, -1.0f, y_center);
        }
    }

    /// <summary>
    /// This method removes the existing spawns; useful for cases during preview play at Level Editor.
    /// A grid that was never initialized has no spawns to remove.
    /// </summary>
    public void ClearGeneration(bool destroy)
    {
        foreach (var spawn in tileSpawnerTable ?? new TileSpawner[0])
        {
            if (spawn != null)
            {
                spawn.Unspawn(destroy);
            }
        }

        if (waterPlane != null)
        {
            GameObject.Destroy(waterPlane);

            waterPlane = null;
        }
    }

    public bool IsValidIndex(int x, int y, out int index)
    {
        // Only the flat index is checked, not x and y separately. With width 10, (10, 0) gives
        // index 10, the tile at (0, 1).
        index = y * width + x;

        // Check index is a valid value and position
        return -1 < index && index < tileTable.Length;
    }

    /// <summary>
    /// Copies only the tile types and sizes. Spawners, overrides and the tileset are not carried
    /// over, so the clone needs Initialize.
    /// </summary>
    public TileGrid Clone()
    {
        // tileTable is a statically sized array; so you might use a new size for a clone
        TileType[] item_table = (TileType[])tileTable.Clone();

        return new TileGrid(item_table, width, height, padding);
    }
}
