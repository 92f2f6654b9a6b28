using UnityEngine;

/// <summary>
/// The pieces that dress a tile of tileType where it meets tiles of neighbourType: a side piece
/// where one side touches, a transition piece where two sides meet, and a corner piece where only
/// a diagonal touches. The neighbourhood is indexed [column, row] with the tile at [1, 1] and row
/// 2 above it.
/// </summary>
public class TransitionTileset : MonoBehaviour
{
    public TileType tileType = TileType.FLOOR_TILE_1;
    public TileType neighbourType = TileType.FLOOR_TILE_WATER;

    public GameObject transitionNorth;
    public GameObject transitionEast;
    public GameObject transitionSouth;
    public GameObject transitionWest;
    public GameObject transitionNE;
    public GameObject transitionNW;
    public GameObject transitionSE;
    public GameObject transitionSW;
    public GameObject cornerNE;
    public GameObject cornerNW;
    public GameObject cornerSE;
    public GameObject cornerSW;

    /// <summary>
    /// The piece named by a transition or corner tile type.
    /// </summary>
    public bool GetTilePrefab(TileType tile_type, out GameObject prefab)
    {
        switch (tile_type)
        {
            case TileType.FLOOR_TRANSITION_NORTH: prefab = transitionNorth; break;
            case TileType.FLOOR_TRANSITION_EAST: prefab = transitionEast; break;
            case TileType.FLOOR_TRANSITION_SOUTH: prefab = transitionSouth; break;
            case TileType.FLOOR_TRANSITION_WEST: prefab = transitionWest; break;
            case TileType.FLOOR_TRANSITION_NE: prefab = transitionNE; break;
            case TileType.FLOOR_TRANSITION_NW: prefab = transitionNW; break;
            case TileType.FLOOR_TRANSITION_SE: prefab = transitionSE; break;
            case TileType.FLOOR_TRANSITION_SW: prefab = transitionSW; break;
            case TileType.FLOOR_CORNER_NE: prefab = cornerNE; break;
            case TileType.FLOOR_CORNER_NW: prefab = cornerNW; break;
            case TileType.FLOOR_CORNER_SE: prefab = cornerSE; break;
            case TileType.FLOOR_CORNER_SW: prefab = cornerSW; break;
            default: prefab = null; break;
        }

        return prefab != null;
    }

    /// <summary>
    /// The piece for a tile of tile_type from its 3x3 neighbourhood; false when tile_type is not
    /// this set's or no neighbour is of neighbourType.
    /// </summary>
    public bool GetTilePrefab(TileType tile_type, TileType[,] neighborhood, out GameObject prefab)
    {
        prefab = null;

        if (tile_type != tileType || neighborhood == null)
        {
            return false;
        }

        bool north = neighborhood[1, 2] == neighbourType;
        bool east = neighborhood[2, 1] == neighbourType;
        bool south = neighborhood[1, 0] == neighbourType;
        bool west = neighborhood[0, 1] == neighbourType;

        if (north && east) prefab = transitionNE;
        else if (north && west) prefab = transitionNW;
        else if (south && east) prefab = transitionSE;
        else if (south && west) prefab = transitionSW;
        else if (north) prefab = transitionNorth;
        else if (east) prefab = transitionEast;
        else if (south) prefab = transitionSouth;
        else if (west) prefab = transitionWest;
        else if (neighborhood[2, 2] == neighbourType) prefab = cornerNE;
        else if (neighborhood[0, 2] == neighbourType) prefab = cornerNW;
        else if (neighborhood[2, 0] == neighbourType) prefab = cornerSE;
        else if (neighborhood[0, 0] == neighbourType) prefab = cornerSW;

        return prefab != null;
    }
}
