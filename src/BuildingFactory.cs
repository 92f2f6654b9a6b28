using UnityEngine;
using Utility.JSON;

/// <summary>
/// Reads buildings from their JSON files and builds storey floors from the building tileset.
/// </summary>
public class BuildingFactory
{
    /// <summary>
    /// The building tileset, under Resources.
    /// </summary>
    public const string TILESET_PATH = "Tilesets/BuildingTileset";

    private static BuildingFactory instance;

    /// <summary>
    /// Created on first access.
    /// </summary>
    public static BuildingFactory Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BuildingFactory();
            }
            return instance;
        }
    }

    /// <summary>
    /// Read through Resources, which keeps it once loaded; null when Resources has none, and then
    /// storeys are built without tiles.
    /// </summary>
    public BuildingTileset Tileset
    {
        get { return Resources.Load<BuildingTileset>(TILESET_PATH); }
    }

    /// <summary>
    /// Reads the building written by BuildingEditor.Serialize at path, through FileHelper.
    /// </summary>
    public StoreyedBuilding Load(string path)
    {
        JSONReader reader = new JSONReader();
        return reader.Deserialize<StoreyedBuilding>(FileHelper.ReadJSON(path));
    }

    /// <summary>
    /// Builds the floor of every tile of the storey that is not a wall, a door or NONE, and with
    /// it_generates_ceiling a ceiling over its whole footprint, under a new object at the origin
    /// whose local (x, y) tile stands at (x, 0, y).
    /// </summary>
    public GameObject GenerateStoreyFloor(Storey storey, bool it_generates_ceiling)
    {
        GameObject floor = new GameObject("Storey floor");
        BuildingTileset building_tileset = Tileset;

        if (building_tileset == null)
        {
            return floor;
        }

        bool it_has_floor = building_tileset.floor_tile_table != null && building_tileset.floor_tile_table.Length > 0;
        bool it_has_ceiling = it_generates_ceiling && building_tileset.ceiling_tile_table != null && building_tileset.ceiling_tile_table.Length > 0;

        for (int y = 0; y < storey.Height; y++)
        {
            for (int x = 0; x < storey.Width; x++)
            {
                if (storey.GetTileType(x, y) == TileType.NONE)
                {
                    continue;
                }

                if (it_has_floor && IsFloor(storey, x, y))
                {
                    WallType floor_type = GetSlice(!IsFloor(storey, x - 1, y), !IsFloor(storey, x + 1, y), !IsFloor(storey, x, y - 1), !IsFloor(storey, x, y + 1));
                    AddTile(floor, building_tileset.GetFloorTile(floor_type), x, 0, y);
                }

                if (it_has_ceiling)
                {
                    WallType ceiling_type = GetSlice(x == 0, x == storey.Width - 1, y == 0, y == storey.Height - 1);
                    AddTile(floor, building_tileset.GetCeilingTile(ceiling_type), x, Storey.STOREY_HEIGHT, y);
                }
            }
        }

        return floor;
    }

    private static bool IsFloor(Storey storey, int x, int y)
    {
        switch (storey.GetTileType(x, y))
        {
            case TileType.NONE:
            case TileType.WALL:
            case TileType.DOOR_CLOSED:
            case TileType.DOOR_OPEN:
                return false;

            default:
                return true;
        }
    }

    /// <summary>
    /// The piece of a nine-part table for a tile on the given edges; top is the high-y edge.
    /// </summary>
    private static WallType GetSlice(bool left, bool right, bool bottom, bool top)
    {
        if (top && left) return WallType.TOP_LEFT_INNER;
        if (top && right) return WallType.TOP_RIGHT_INNER;
        if (bottom && left) return WallType.BOTTOM_LEFT_INNER;
        if (bottom && right) return WallType.BOTTOM_RIGHT_INNER;
        if (top) return WallType.TOP;
        if (bottom) return WallType.BOTTOM;
        if (left) return WallType.LEFT;
        if (right) return WallType.RIGHT;

        return WallType.NONE;
    }

    private static void AddTile(GameObject parent, GameObject prefab, int x, int level, int y)
    {
        if (prefab != null)
        {
            GameObject instance = Object.Instantiate(prefab, parent.transform);
            instance.transform.localPosition = new Vector3(x, level, y);
        }
    }
}
