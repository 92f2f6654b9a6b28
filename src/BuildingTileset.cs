using UnityEngine;

/// <summary>
/// This class is responsible for creating the tiles of the village and the farm.
/// 1) The instantiation of a prefab (of the tileset)
/// 2) The rotation of a prefab
/// </summary>
public class BuildingTileset : ScriptableObject
{
    /// <summary>
    /// This struct contains an array of tiles for the floor.
    /// </summary>
    [System.Serializable]
    public struct BuildingFloorTileSet
    {
        /// <summary>
        /// The name of the floor tileset.
        /// </summary>
        public string name;
        /// <summary>
        /// Nine prefabs laid out row by row as GetTile expects: 0 to 2 top, 3 to 5 middle, 6 to 8
        /// bottom.
        /// </summary>
        public GameObject[] prefabTable;
    }

    /// <summary>
    /// Front reads sideTileSetTable[0] and Back reads [1], so the table needs at least two entries.
    /// </summary>
    public enum BuildingSide
    {
        Front,
        Back
    }

    /// <summary>
    /// This class contains the instances of all the tiles that a front or back wall have.
    /// It looks for a corner on the left, a corner on the right, and a honest-to-god wall.
    /// </summary>
    [System.Serializable]
    public struct BuildingSideTileSet
    {
        /// <summary>
        /// The name of the tile.
        /// </summary>
        public string name;
        public BuildingTile cornerLeft;
        public BuildingTile cornerRight;
        public BuildingTile side;
    }

    [System.Serializable]
    public struct BuildingTile
    {
        public GameObject bottom;
        public GameObject top;

        /// <summary>
        /// Any part other than Top gets the bottom prefab.
        /// </summary>
        public GameObject GetPrefab(StoreyPartType part)
        {
            if (part == StoreyPartType.TOP)
            {
                return top;
            }

            return bottom;
        }
    }

    public BuildingSideTileSet[] sideTileSetTable;
    public BuildingTile doorTile;
    public GameObject door;
    public BuildingFloorTileSet[] floor_tile_table;
    public GameObject[] ceiling_tile_table;
    public GameObject shopInterior;
    public Material opaqueMaterial;
    public Material transparentMaterial;
    
    /// <summary>
    /// In this method we get a prefab (from the list of prefabs), we instantiate it and rotate it.
    /// </summary>
    /// <param name="wall_type">The kind of tile that we need.</param>
    /// <param name="part">The top floor or the bottom floor (we might receive different prefabs for each floor).</param>
    /// <param name="side">The side of the building (from this we know which list of prefabs to access.</param>
    /// <returns>A rotated instance of the requested prefab.</returns>
    public GameObject GetWall(WallType wall_type, StoreyPartType part, BuildingSide side)
    {
        // Wall types with no case here give null. Rotate only touches the instance for types
        // handled above, so null passes through.
        GameObject instance;

        switch (wall_type)
        {
            case WallType.TOP:
            case WallType.RIGHT:
            case WallType.BOTTOM:
            case WallType.LEFT:

                if (side == BuildingSide.Front)
                {
                    // The four straight sides share one prefab, and only Rotate tells them apart.
                    instance = Instantiate(sideTileSetTable[0].side.GetPrefab(part));
                }
                else
                {
                    instance = Instantiate(sideTileSetTable[1].side.GetPrefab(part));
                }
                break;

            case WallType.TOP_LEFT_INNER:
            case WallType.BOTTOM_LEFT_INNER:

                if (side == BuildingSide.Front)
                {
                    instance = Instantiate(sideTileSetTable[0].cornerLeft.GetPrefab(part));
                }
                else
                {
                    instance = Instantiate(sideTileSetTable[1].cornerLeft.GetPrefab(part));
                }
				break;
            case WallType.TOP_RIGHT_INNER:
            case WallType.BOTTOM_RIGHT_INNER:

                if (side == BuildingSide.Front)
                {
                    instance = Instantiate(sideTileSetTable[0].cornerRight.GetPrefab(part));
                }
                else
                {
                    instance = Instantiate(sideTileSetTable[1].cornerRight.GetPrefab(part));
                }
                break;
            default:
                {
                    instance = null;
                }
                break;
        }

		Rotate(instance, wall_type);

		return instance;
	}

    public GameObject GetFloorTile(WallType wall_type)
    {
        // A floor set is drawn at random on every call, so neighbouring tiles can come from
        // different sets. Unlike GetWall, this returns the prefab itself, not an instance.
        return GetTile(wall_type, floor_tile_table[Random.Range(0, floor_tile_table.Length)].prefabTable);
    }

    public GameObject GetCeilingTile(WallType wall_type)
    {
        return GetTile(wall_type, ceiling_tile_table);
    }

    /// <summary>
    /// Layout: 0 top-left, 1 top, 2 top-right, 3 left, 4 centre, 5 right, 6 bottom-left, 7 bottom,
    /// 8 bottom-right. NONE and any unlisted type take the centre, so each table needs nine
    /// entries.
    /// </summary>
    private GameObject GetTile(WallType wall_type, GameObject[] tileset)
    {
        switch (wall_type)
        {
            case WallType.TOP_LEFT_INNER:
                return tileset[0];
            case WallType.TOP:
                return tileset[1];
            case WallType.TOP_RIGHT_INNER:
                return tileset[2];
            case WallType.LEFT:
                return tileset[3];
            case WallType.RIGHT:
                return tileset[5];
            case WallType.BOTTOM_LEFT_INNER:
                return tileset[6];
            case WallType.BOTTOM:
                return tileset[7];
            case WallType.BOTTOM_RIGHT_INNER:
                return tileset[8];
            case WallType.NONE:
            default:
                return tileset[4];
        }
    }

    /// <summary>
    /// This method retuns the correct door depending on where it's being instatiated.
    /// </summary>
    /// <param name="tile_type">The type of the door.</param>
    /// <param name="wall_type">The location of the wall. It rotates the door.</param>
    /// <param name="part">A drawing trick that uses both the top floor and the lower floor to draw oversized doors.</param>
    public GameObject GetDoor(TileType tile_type, WallType wall_type, StoreyPartType part)
    {
        // tile_type is not read, and every door comes from doorTile.
        GameObject instance = Instantiate(doorTile.GetPrefab(part));

        Rotate(instance, wall_type);

        return instance;
    }

    /// <summary>
    /// Rotation about y is 90 for TOP and TOP_RIGHT_INNER, 180 for RIGHT and BOTTOM_RIGHT_INNER,
    /// and 270 for BOTTOM and BOTTOM_LEFT_INNER. LEFT, TOP_LEFT_INNER and the rest keep the
    /// prefab's own rotation.
    /// </summary>
    private void Rotate(GameObject instance, WallType wall_type)
    {
        switch (wall_type)
        {
            case WallType.TOP:
            case WallType.TOP_RIGHT_INNER:
                instance.transform.localRotation = Quaternion.Euler(0, 90, 0);
                break;

            case WallType.RIGHT:
            case WallType.BOTTOM_RIGHT_INNER:
                instance.transform.localRotation = Quaternion.Euler(0, 180, 0);
                break;

            case WallType.BOTTOM:
            case WallType.BOTTOM_LEFT_INNER:
                instance.transform.localRotation = Quaternion.Euler(0, 270, 0);
                break;
        }
    }
}
