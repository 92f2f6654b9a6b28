/*
 * Static helpers for room grids stored as flat row-major TileType arrays, where index = row *
 * width + column. GetPositionedRoomTable walks the graph of connected rooms and gives each room a
 * grid cell one step from the room it was reached from. GetConnectionPoint finds where one side of
 * a room is open. The Create and Remove path methods carve or erase a corridor three tiles wide
 * from such a point toward the array's edge, writing straight into room.TileTable.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RoomHelper
{
    public RoomHelper()
    {
    }

    /// <summary>
    /// Depth-first walk from first_room, which sits at a default-constructed Point; each room is
    /// placed once, by the first path that reaches it.
    /// </summary>
    public static Dictionary<Room, Point> GetPositionedRoomTable(Room first_room)
    {
        Dictionary<Room, Point> positioned_room_table = new Dictionary<Room, Point>();
        PositionRoom(first_room, new Point(), Location.NONE, positioned_room_table);
        return positioned_room_table;
    }

    /// <summary>
    /// Smallest distance from the wall bounding box to an array edge. The left and top margins are
    /// the lowest wall column and row; the right and bottom margins are width and height minus the
    /// highest ones. Walls in columns 2 to 17 of a 20-wide table give margins of 2 and 3. With no
    /// WALL tiles at all, the result is the smaller of width and height.
    /// </summary>
    public static int CalculatePadding(TileType[] tile_table, int width, int height)
    {
        Point min_tile = new Point(width, height);
        Point max_tile = new Point(0, 0);

        for (int row = 0; row < height; row++)
        {
            int row_index = row * width;

            for (int column = 0; column < width; column++)
            {
                int tile_index = row_index + column;

                if (tile_table[tile_index] != TileType.WALL)
                {
                    continue;
                }

                if (column < min_tile.x)
                {
                    min_tile.x = column;
                }

                if (row < min_tile.y)
                {
                    min_tile.y = row;
                }

                if (max_tile.x < column)
                {
                    max_tile.x = column;
                }

                if (max_tile.y < row)
                {
                    max_tile.y = row;
                }
            }
        }

        int padding = min_tile.x;
        max_tile.x = width - max_tile.x;
        max_tile.y = height - max_tile.y;

        if (min_tile.y < padding)
        {
            padding = min_tile.y;
        }

        if (max_tile.x < padding)
        {
            padding = max_tile.x;
        }

        if (max_tile.y < padding)
        {
            padding = max_tile.y;
        }

        return padding;
    }

    /// <summary>
    /// Scans one edge line for usable tiles, moving one line inward each time the current line has
    /// none, and returns the middle usable tile as column and row. LEFT scans column 0, RIGHT the
    /// last column, TOP the last row and BOTTOM row 0.
    /// </summary>
    public static Point GetConnectionPoint(Room room, Location location)
    {
        TileType[] tile_table = room.TileTable;
        int width = room.Width;

        int start_index = 0;
        int end_index = width - 1;
        int empty_start_index = tile_table.Length - width;
        int empty_end_index = tile_table.Length - 1;

        int result = 0;

        switch (location)
        {
            case Location.LEFT:
                result = GetConnectionTileIndex(room, start_index, empty_start_index, width, 1);
                break;

            case Location.RIGHT:
                result = GetConnectionTileIndex(room, end_index, empty_end_index, width, -1);
                break;

            case Location.TOP:
                result = GetConnectionTileIndex(room, empty_start_index, empty_end_index, 1, -width);
                break;

            case Location.BOTTOM:
                result = GetConnectionTileIndex(room, start_index, end_index, 1, width);
                break;

            default:
                throw new NotSupportedException();
        }

        return new Point(result % width, result / width);
    }

    /// <summary>
    /// Walks from path_index by index_increment (plus or minus width), writing a wall on each side
    /// of a PATH tile, and ends on a ROOM_CONNECTION tile. With width 10, 100 tiles, start 55 and
    /// increment 10: 65, 75 and 85 become PATH, 95 fails the bound and becomes the connection,
    /// returned as (5, 9).
    /// </summary>
    public static Point CreateVerticalConnectionPath(Room room, int path_index, int index_increment, bool it_connects_to_boss_room)
    {
        int width = room.Width;
        TileType[] tile_table = room.TileTable;

        // The first step moves off the starting tile, which is left as it was.
        path_index += index_increment;

        // Toward a boss room, the first step is a closed door instead of a path tile.
        if (it_connects_to_boss_room)
        {
            tile_table[path_index - 1] = TileType.WALL;
            tile_table[path_index] = TileType.DOOR_CLOSED;
            tile_table[path_index + 1] = TileType.WALL;
            path_index += index_increment;
        }

        // Stops once the index falls to width or below or reaches the last row; that index takes
        // the connection tile.
        while (path_index > width && path_index < tile_table.Length - width)
        {
            tile_table[path_index - 1] = TileType.WALL;
            tile_table[path_index] = TileType.PATH;
            tile_table[path_index + 1] = TileType.WALL;
            path_index += index_increment;
        }

        tile_table[path_index - 1] = TileType.WALL;
        tile_table[path_index] = TileType.ROOM_CONNECTION;
        tile_table[path_index + 1] = TileType.WALL;

        return new Point(path_index % width, path_index / width);
    }

    /// <summary>
    /// Undoes a vertical corridor. The first step becomes three walls, sealing the opening, and
    /// every later step is set to NONE until the index leaves the range 1 to Length - 2.
    /// </summary>
    public static void RemoveVerticalConnectionPath(Room room, int path_index, int index_increment)
    {
        int width = room.Width;
        TileType[] tile_table = room.TileTable;

        path_index += index_increment;

        tile_table[path_index - 1] = TileType.WALL;
        tile_table[path_index] = TileType.WALL;
        tile_table[path_index + 1] = TileType.WALL;
        path_index += index_increment;

        while (0 < path_index && path_index < tile_table.Length - 1)
        {
            tile_table[path_index - 1] = TileType.NONE;
            tile_table[path_index] = TileType.NONE;
            tile_table[path_index + 1] = TileType.NONE;
            path_index += index_increment;
        }
    }

    /// <summary>
    /// Horizontal counterpart, with an increment of 1 or -1 and walls written one row above and one
    /// row below. The loop ends on reaching column 0. With width 10, start 23 and increment 1: 24
    /// to 29 become PATH, 30 stops the loop, and the step back lands on 29, which becomes the
    /// connection (9, 2). With increment -1, 22 and 21 become PATH and 20 becomes the connection
    /// (0, 2).
    /// </summary>
    public static Point CreateHorizontalConnectionPath(Room room, int path_index, int path_index_increment, bool it_connects_to_boss_room)
    {
        int width = room.Width;
        TileType[] tile_table = room.TileTable;

        path_index += path_index_increment;

        if (it_connects_to_boss_room)
        {
            tile_table[path_index - width] = TileType.WALL;
            tile_table[path_index] = TileType.DOOR_CLOSED;
            tile_table[path_index + width] = TileType.WALL;
            path_index += path_index_increment;
        }

        while (path_index % width != 0)
        {
            tile_table[path_index - width] = TileType.WALL;
            tile_table[path_index] = TileType.PATH;
            tile_table[path_index + width] = TileType.WALL;
            path_index += path_index_increment;
        }

        // A positive step that reaches column 0 has wrapped into the next row, so it steps back to
        // the last column of the path's own row.
        if (0 < path_index_increment)
        {
            path_index -= path_index_increment;
        }

        tile_table[path_index - width] = TileType.WALL;
        tile_table[path_index] = TileType.ROOM_CONNECTION;
        tile_table[path_index + width] = TileType.WALL;

        return new Point(path_index % width, path_index / width);
    }

    /// <summary>
    /// Seals the first step with walls, then sets tiles to NONE until an index in column 0 is
    /// reached; that index itself is not cleared.
    /// </summary>
    public static void RemoveHorizontalConnectionPath(Room room, int path_index, int path_index_increment)
    {
        int width = room.Width;
        TileType[] tile_table = room.TileTable;

        path_index += path_index_increment;

        tile_table[path_index - width] = TileType.WALL;
        tile_table[path_index] = TileType.WALL;
        tile_table[path_index + width] = TileType.WALL;
        path_index += path_index_increment;

        while (path_index % width != 0)
        {
            tile_table[path_index - width] = TileType.NONE;
            tile_table[path_index] = TileType.NONE;
            tile_table[path_index + width] = TileType.NONE;
            path_index += path_index_increment;
        }
    }

    /// <summary>
    /// Places the room one cell away from connected_room_position: TOP lowers y, BOTTOM raises it,
    /// RIGHT lowers x, LEFT raises it, and NONE keeps the position. Each neighbour is recursed into
    /// with LocationHelper.GetOpposite of its key. Rooms already in the table are skipped, which
    /// stops cycles from recursing forever.
    /// </summary>
    static void PositionRoom(Room room, Point connected_room_position, Location connected_room_location, Dictionary<Room, Point> positioned_room_table)
    {
        Point position = connected_room_position;

        switch (connected_room_location)
        {
            case Location.TOP:
                position.y--;
                break;

            case Location.RIGHT:
                position.x--;
                break;

            case Location.BOTTOM:
                position.y++;
                break;

            case Location.LEFT:
                position.x++;
                break;
        }

        positioned_room_table.Add(room, position);

        if (room.ConnectedRoomTable != null)
        {
            foreach (KeyValuePair<Location, Room> pair in room.ConnectedRoomTable)
            {
                if (pair.Value == null || positioned_room_table.ContainsKey(pair.Value))
                {
                    continue;
                }

                PositionRoom(pair.Value, position, LocationHelper.GetOpposite(pair.Key), positioned_room_table);
            }
        }
    }

    /// <summary>
    /// Collects every tile on a line that is not WALL, NONE or BLOCKED, shifting both ends by
    /// empty_increment until some line yields a candidate. end_index is exclusive, so the last tile
    /// of each line is never a candidate. The middle candidate is returned: of 5 candidates, it
    /// picks index 2. If an end stops being valid before any candidate turns up, indexing the empty
    /// list throws ArgumentOutOfRangeException.
    /// </summary>
    static int GetConnectionTileIndex(Room room, int start_index, int end_index, int increment, int empty_increment)
    {
        List<int> all_connection_points = new List<int>();
        TileType[] tile_table = room.TileTable;

        while (all_connection_points.Count == 0 && room.IsValidIndex(start_index) && room.IsValidIndex(end_index))
        {
            for (int tile_index = start_index; tile_index < end_index; tile_index += increment)
            {
                TileType tile_type = tile_table[tile_index];

                if (tile_type == TileType.WALL || tile_type == TileType.NONE || tile_type == TileType.BLOCKED)
                {
                    continue;
                }

                all_connection_points.Add(tile_index);
            }

            start_index += empty_increment;
            end_index += empty_increment;
        }

        // took the connection point closest for us to be safe in the middle of this connection path
        return all_connection_points[all_connection_points.Count / 2];
    }
}
