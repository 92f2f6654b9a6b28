using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Helper class for the level generation.
/// </summary>
public class TileHelper {

    /// <summary>
    /// The eight unit offsets around a tile, not including the tile itself, ordered from (0, 1)
    /// through (1, 0), (0, -1) and (-1, 0) to (-1, 1).
    /// </summary>
    public static Point[] NEIGHBOR_OFFSET_TABLE = {
        new Point( 0,  1),
        new Point( 1,  1),
        new Point( 1,  0),
        new Point( 1, -1),
        new Point( 0, -1),
        new Point(-1, -1),
        new Point(-1,  0),
        new Point(-1,  1)
    };
    
    /// <summary>
    /// Return the list of points where the room's am tile is same as tile_type.
    /// </summary>
    /// <param name="room"></param>
    /// <param name="tile_type"></param>
    /// <returns></returns>
    public static List<Point> GetTilesOfType(Room room, TileType tile_type) {
        
        List<Point> tiles = new List<Point>();

        // Scans row by row, so points come out sorted by y and then by x. The list is empty when
        // no tile matches.
        for (int h = 0; h < room.Height; h++) {
            for (int x = 0; x < room.Width; x++) {
                if (room.GetTileType(x, h) == tile_type) {
                    tiles.Add(new Point(x, h));
                }
            }
        }
        
        return tiles;
    }

    /// <summary>
    /// Counts FLOOR and DESTRUCTIBLE tiles inside the play area. The float bounds are widened
    /// outward, so xMin 1.5 and xMax 4.2 cover columns 1 to 4. The upper bounds are exclusive.
    /// </summary>
    public static int GetPlayTileCount(Room room) {
        int xMin = Mathf.FloorToInt(room.MainGrid.PlayArea.xMin);
        int yMin = Mathf.FloorToInt(room.MainGrid.PlayArea.yMin);
        int xMax = Mathf.CeilToInt(room.MainGrid.PlayArea.xMax);
        int yMax = Mathf.CeilToInt(room.MainGrid.PlayArea.yMax);
        int count = 0;
        for (int h = yMin; h < yMax; h++) {
            for (int x = xMin; x < xMax; x++) {
                switch (room.GetTileType(x, h)) {
                    case TileType.FLOOR:
                    case TileType.DESTRUCTIBLE:
                        count++;
                        break;
                }
            }
        }
        return count;
    }
    
    /// <summary>
    /// Returns a list of Points that represent the tiles in a neighborhood centered at 'center'.
    /// The neighborhood can be larger than the RoomGeneration if depth is large. It is up to the caller to
    /// determine if the tile is in bound.
    /// </summary>
    /// <param name="center">The center of the neighborhood.</param>
    /// <param name="depth">The depth of the neighborhood.</param>
    /// <returns></returns>
    public static List<Point> GetTilesInNeighborhood(Point center, int depth = 1) {
        List<Point> points = new List<Point>();

        // Yields (2 * depth + 1)^2 points and includes the centre, so depth 1 gives 9 points and
        // depth 0 gives only the centre. A negative depth gives an empty list.
        for (int h = -depth; h <= depth; h++) {
            for (int x = -depth; x <= depth; x++) {
                points.Add(center + new Point(x, h));
            }
        }

        return points;
    }

    /// Returns a 2D Array of Points that represent the tiles in a neighborhood centered at 'center'.
    /// The neighborhood can be larger than the RoomGeneration if depth is large. It is up to the caller to
    /// determine if the tile is in bound
    public static Point[,] GetTilesInNeighborhood2D (Point center, int depth = 1) {
        // depth 2 gives a 5 x 5 array. Index [x + depth, h + depth] shifts offsets to start at 0,
        // so the centre sits at [depth, depth]. depth must not be negative, or the array size is
        // negative.
        int dimZ = depth * 2 + 1;
        Point[,] points = new Point[dimZ, dimZ];

        for (int h = -depth; h <= depth; h++) {
            for (int x = -depth; x <= depth; x++) {
                points[x + depth, h + depth] = new Point(center.x + x, center.y + h);
            }
        }

        return points;
    }
    
    /// <summary>
    /// Returns a list of Points that represent the tiles that are of the type 'tile_type' in a neighborhood 
    /// centered at 'center'. The neighborhood can be larger than the RoomGeneration if depth is large. It is up to the caller to
    /// determine if the tile is in bound.
    /// </summary>
    /// <param name="room">The room</param>
    /// <param name="center">The center of the neighborhood.</param>
    /// <param name="depth">The depth of the neighborhood.</param>
    /// <param name="tile_type">The tile type you are looking for.</param>
    /// <returns></returns>
    public static List<Point> GetTilesOfTypeInNeighborhood(Room room, Point center, int depth, TileType tile_type) {
        List<Point> points = new List<Point>();

        // The table is indexed [x, y] with the centre at [depth, depth]. Subtracting depth turns
        // an index back into an offset from the centre.
        TileType[,] neigh = room.GetTileNeighborhood(center.x, center.y, depth);

        for (int h = 0; h < neigh.GetLength(1); h++) {
            for (int x = 0; x < neigh.GetLength(0); x++) {
                if (neigh[x, h] == tile_type) {
                    points.Add(center + new Point(x-depth, h-depth));
                }
            }
        } 

        return points;
    }

    /// <summary>
    /// Calculates the WallType of the wall at (x, y) in the grid.
    /// </summary>
    /// <param name="tile_grid"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static WallType GetWallType(TileGrid tile_grid, int x, int y) {

        // Non-wall tiles return NONE before any neighbourhood lookup.
        if (!IsWall(tile_grid.GetTileType(x, y))) {
            return WallType.NONE;
        }

        // The overload below reads indices 0 to 2 only, so the table must be at least 3 x 3 with
        // (x, y) at [1, 1].
        return GetWallType(tile_grid.GetTileNeighborhood(x, y), x, y, tile_grid.Width, tile_grid.Height);
    }

    /// <summary>
    /// Calculates the WallType of the wall at (x, y) in the grid with the given neighborhood 
    /// table.
    /// </summary>
    /// <param name="neighborhood_table"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="grid_width"></param>
    /// <param name="grid_height"></param>
    /// <returns></returns>
    public static WallType GetWallType(TileType[,] neighborhood_table, int x, int y, int grid_width, int grid_height) {

        /*      1    
        // [ 01 02 03 ]
        // [ 04    06 ] 2
        // [ 07 08 09 ]
        //       3          */
        // 1 = TOP, 2 = RIGHT, 3 = BOTTOM, 4 = LEFT

        LocationFlags location_flags = LocationFlags.NONE;
        // Only the four orthogonal neighbours set flags; the diagonals are read later only for
        // corners. Here y index 2 is TOP and y index 0 is BOTTOM.
        if (IsWall(neighborhood_table[1, 2])) {
            location_flags = location_flags | LocationFlags.TOP;
        }

        if (IsWall(neighborhood_table[2, 1])) {
            location_flags = location_flags | LocationFlags.RIGHT;
        }

        if (IsWall(neighborhood_table[1, 0])) {
            location_flags = location_flags | LocationFlags.BOTTOM;
        }

        if (IsWall(neighborhood_table[0, 1])) {
            location_flags = location_flags | LocationFlags.LEFT;
        }

        // Only exact flag pairs match. A single wall neighbour, three or four wall neighbours, or
        // an empty mask fall through to NONE.
        switch (location_flags) {
            // If we have connected walls that are left-right relative to each other
            case LocationFlags.LEFT | LocationFlags.RIGHT: {
                // Unconnected wall, because (x, y) is on the limit of the grid
                if (y == 0) {
                    return WallType.BOTTOM;
                } else if (y == grid_height - 1) {
                    return WallType.TOP;
                }

                // Away from the grid edge, the side that is NONE or EMPTY is the open side. Open
                // below only gives BOTTOM, open above only gives TOP, and both or neither fall
                // through to NONE.
                if (IsNoneOrEmpty(neighborhood_table[1, 0])) {
                    if (!IsNoneOrEmpty(neighborhood_table[1, 2])) {
                        return WallType.BOTTOM;
                    }
                } else if (IsNoneOrEmpty(neighborhood_table[1, 2])) {
                    return WallType.TOP;
                }

                break;
            }
            // Else if we have connected walls that are top-bottom relative to each other
            case LocationFlags.TOP | LocationFlags.BOTTOM: {
                // Unconnected wall, because (x, y) is on the limit of the grid
                if (x == 0) {
                    return WallType.LEFT;
                } else if (x == grid_width - 1) {
                    return WallType.RIGHT;
                }
                
                // Same rule on the horizontal axis: open left only gives LEFT, open right only
                // gives RIGHT, otherwise NONE.
                if (IsNoneOrEmpty(neighborhood_table[0, 1])) {
                    if (!IsNoneOrEmpty(neighborhood_table[2, 1])) {
                        return WallType.LEFT;
                    }
                } else if (IsNoneOrEmpty(neighborhood_table[2, 1])) {
                    return WallType.RIGHT;
                }

                break;
            }
            case LocationFlags.RIGHT | LocationFlags.BOTTOM: {
                // For each corner pair, a diagonal that is not NONE or EMPTY makes an outer
                // corner; otherwise the corner is inner.
                if (!IsNoneOrEmpty(neighborhood_table[2, 2])) {
                    return WallType.BOTTOM_RIGHT_OUTER;
                } else {
                    return WallType.TOP_LEFT_INNER;
                }
            }
            case LocationFlags.BOTTOM | LocationFlags.LEFT: {
                if (!IsNoneOrEmpty(neighborhood_table[0, 2])) {
                    return WallType.BOTTOM_LEFT_OUTER;
                } else {
                    return WallType.TOP_RIGHT_INNER;
                }
            }
            case LocationFlags.TOP | LocationFlags.RIGHT: {
                if (!IsNoneOrEmpty(neighborhood_table[2, 0])) {
                    return WallType.TOP_RIGHT_OUTER;
                } else {
                    return WallType.BOTTOM_LEFT_INNER;
                }
            }
            case LocationFlags.TOP | LocationFlags.LEFT: {
                if (!IsNoneOrEmpty(neighborhood_table[0, 0])) {
                    return WallType.TOP_LEFT_OUTER;
                } else {
                    return WallType.BOTTOM_RIGHT_INNER;
                }
            }
        }

        return WallType.NONE;
    }
    
    /// <summary>
    /// Doors count as walls, so wall shapes stay continuous through doorways.
    /// </summary>
    private static bool IsWall(TileType tile_type) {
        return tile_type == TileType.WALL ||
               tile_type == TileType.DOOR_CLOSED ||
               tile_type == TileType.DOOR_OPEN;
    }

    /// <summary>
    /// Only NONE and EMPTY count as open; FLOOR and other tiles do not.
    /// </summary>
    private static bool IsNoneOrEmpty(TileType tile_type) {
        switch (tile_type) {
            case TileType.NONE:
            case TileType.EMPTY:
                return true;
            default:
                return false;
        }
    }
}
