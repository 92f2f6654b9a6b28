using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One floor of a building: its tiles (row-major, index y * width + x, in storey coordinates) and
/// its doors. Generate builds the shell from the building tileset, Instantiate adds what stands in
/// it, Initialize sets the doors' tiles from their lock state.
/// </summary>
[Serializable]
public class Storey
{
    /// <summary>
    /// World height of a storey: a bottom part and a top part of one unit each.
    /// </summary>
    public const int STOREY_HEIGHT = 2;

    /// <summary>
    /// Prefab of the prompt shown in front of a locked door.
    /// </summary>
    public const string LOCKED_DOOR_PATH = "UI/LockedDoor";

    [SerializeField]
    protected TileType[] tileTypeTable;

    [SerializeField]
    protected int width;

    [SerializeField]
    protected int height;

    [SerializeField]
    protected List<Door> doorTable;

    [NonSerialized]
    private TileGrid tileGrid;

    [NonSerialized]
    protected GameObject root;

    [NonSerialized]
    protected Point origin = new Point();

    [NonSerialized]
    private Dictionary<int, List<GameObject>> doorInstanceTable;

    [NonSerialized]
    private LockedDoor lockedDoor;

    [NonSerialized]
    private Door promptedDoor;

    public Storey()
    {
    }

    public Storey(TileType[] tile_type_table, int width, int height)
    {
        this.tileTypeTable = tile_type_table;
        this.width = width;
        this.height = height;
        this.doorTable = new List<Door>();
    }

    public int Width { get { return width; } }

    public int Height { get { return height; } }

    /// <summary>
    /// A grid over the storey's own tile table, so edits through it change the storey.
    /// </summary>
    public TileGrid TileGrid
    {
        get
        {
            if (tileGrid == null)
            {
                tileGrid = new TileGrid(tileTypeTable, width, height, 0);
            }
            return tileGrid;
        }
    }

    public List<Door> DoorTable { get { return doorTable; } }

    /// <summary>
    /// The room tile of the storey's (0, 0), set by Generate.
    /// </summary>
    public Point Origin { get { return origin; } }

    /// <summary>
    /// A door added on a tile that already has one replaces it.
    /// </summary>
    public void AddDoor(Door door)
    {
        if (doorTable == null)
        {
            doorTable = new List<Door>();
        }

        doorTable.RemoveAll(other => other.position == door.position);
        doorTable.Add(door);
    }

    public Door GetDoor(int x, int y)
    {
        if (doorTable != null)
        {
            foreach (Door door in doorTable)
            {
                if (door.position.x == x && door.position.y == y)
                {
                    return door;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Storey coordinates; NONE outside the storey.
    /// </summary>
    public TileType GetTileType(int x, int y)
    {
        if (x < 0 || y < 0 || x >= width || y >= height)
        {
            return TileType.NONE;
        }

        return TileGrid.GetTileType(x, y);
    }

    /// <summary>
    /// Storey coordinates. A door tile that stops being DOOR_CLOSED loses its door instances.
    /// </summary>
    public void SetTileType(int x, int y, TileType tile_type)
    {
        if (x < 0 || y < 0 || x >= width || y >= height)
        {
            return;
        }

        TileGrid.SetTileType(x, y, tile_type);

        List<GameObject> instance_table;
        int index = y * width + x;

        if (tile_type != TileType.DOOR_CLOSED && doorInstanceTable != null && doorInstanceTable.TryGetValue(index, out instance_table))
        {
            foreach (GameObject instance in instance_table)
            {
                if (instance != null)
                {
                    Object.Destroy(instance);
                }
            }
            doorInstanceTable.Remove(index);
        }
    }

    /// <summary>
    /// Builds the floor, walls and closed doors under a new root at position, raised by
    /// storey_index storeys. An earlier generation is destroyed first. With it_is_transparent the
    /// walls take the tileset's transparent material, otherwise its opaque one.
    /// </summary>
    public virtual void Generate(Vector3 position, int storey_index, bool it_is_transparent)
    {
        if (root != null)
        {
            Object.Destroy(root);
        }

        origin = new Point(position);
        doorInstanceTable = new Dictionary<int, List<GameObject>>();

        root = BuildingFactory.Instance.GenerateStoreyFloor(this, false);
        root.name = "Storey " + storey_index;
        root.transform.position = position + Vector3.up * (storey_index * STOREY_HEIGHT);

        BuildingTileset tileset = BuildingFactory.Instance.Tileset;

        if (tileset == null)
        {
            return;
        }

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                TileType tile_type = GetTileType(x, y);
                WallType wall_type = TileHelper.GetWallType(TileGrid, x, y);
                // The row nearest the camera shows the front walls.
                BuildingTileset.BuildingSide side = y == 0 ? BuildingTileset.BuildingSide.Front : BuildingTileset.BuildingSide.Back;

                switch (tile_type)
                {
                    case TileType.WALL:
                        AddPart(tileset.GetWall(wall_type, StoreyPartType.BOTTOM, side), x, 0, y);
                        AddPart(tileset.GetWall(wall_type, StoreyPartType.TOP, side), x, 1, y);
                        break;

                    case TileType.DOOR_CLOSED:
                        List<GameObject> instance_table = new List<GameObject>(2);
                        instance_table.Add(AddPart(tileset.GetDoor(tile_type, wall_type, StoreyPartType.BOTTOM), x, 0, y));
                        instance_table.Add(AddPart(tileset.GetDoor(tile_type, wall_type, StoreyPartType.TOP), x, 1, y));
                        doorInstanceTable[y * width + x] = instance_table;
                        break;
                }
            }
        }

        Material material = it_is_transparent ? tileset.transparentMaterial : tileset.opaqueMaterial;

        if (material != null)
        {
            foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>())
            {
                renderer.material = material;
            }
        }
    }

    /// <summary>
    /// Creates the locked-door prompt when a door of this storey is locked.
    /// </summary>
    public virtual void Instantiate()
    {
        if (lockedDoor != null || doorTable == null || !doorTable.Exists(door => door.isLocked))
        {
            return;
        }

        LockedDoor prefab = Resources.Load<LockedDoor>(LOCKED_DOOR_PATH);

        if (prefab != null)
        {
            Canvas canvas = Object.FindObjectOfType<Canvas>();
            lockedDoor = Object.Instantiate(prefab, canvas != null ? canvas.transform : null);
        }
    }

    /// <summary>
    /// A locked door gets DOOR_CLOSED and an unlocked one DOOR_OPEN.
    /// </summary>
    public virtual void Initialize()
    {
        promptedDoor = null;

        if (doorTable != null)
        {
            foreach (Door door in doorTable)
            {
                SetTileType(door.position.x, door.position.y, door.isLocked ? TileType.DOOR_CLOSED : TileType.DOOR_OPEN);
            }
        }
    }

    /// <summary>
    /// Called when the player reaches a new tile: next to a locked door it shows the prompt, and
    /// away from it hides it.
    /// </summary>
    public virtual void Update(Player player)
    {
        Point tile = player.Tile - origin;
        Door door = GetLockedDoorNextTo(tile);

        if (door == promptedDoor || lockedDoor == null)
        {
            return;
        }

        promptedDoor = door;

        if (door == null)
        {
            lockedDoor.Deactivate();
        }
        else
        {
            lockedDoor.Initialize(player, this, OnUnlock);
        }
    }

    private Door GetLockedDoorNextTo(Point tile)
    {
        if (doorTable != null)
        {
            foreach (Door door in doorTable)
            {
                if (door.isLocked && Mathf.Abs(door.position.x - tile.x) + Mathf.Abs(door.position.y - tile.y) == 1)
                {
                    return door;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The prompt's button spends a key and opens the door it was shown for.
    /// </summary>
    private void OnUnlock(LockedDoor locked_door)
    {
        Door door = promptedDoor;

        if (door == null || !door.isLocked)
        {
            return;
        }

        AdventureData.Instance.Keys.Value -= 1;

        door.isLocked = false;
        SetTileType(door.position.x, door.position.y, TileType.DOOR_OPEN);

        promptedDoor = null;
        locked_door.Deactivate();
    }

    private GameObject AddPart(GameObject instance, int x, int level, int y)
    {
        if (instance != null)
        {
            instance.transform.SetParent(root.transform, false);
            instance.transform.localPosition = new Vector3(x, level, y);
        }

        return instance;
    }
}
