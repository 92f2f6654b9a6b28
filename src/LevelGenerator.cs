/*
 * Builds a deathmatch level as a grid of rooms, each drawn at random from the room files in
 * Data/SetPieceRooms/deathmatch and linked to its horizontal and vertical neighbours. Item ranges
 * scale with the grid area, and the per-room item range scales with the player count.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Procedural level generator
/// 1. Create a grid of rooms
/// 2. Connect each room with its neighbours
/// </summary>
public class LevelGenerator
{
    public LevelGenerator()
    {
    }

    /// <summary>
    /// Returns null when the room directory cannot be loaded. The middle room (i = room_count_x /
    /// 2, j = room_count_y / 2, e.g. (1, 1) on a 3 by 3 grid) is put at index 0 of the returned
    /// table. Level.Initialize therefore picks it as FirstRoom unless an intro room exists.
    /// </summary>
    public Level Generate(int room_count_x, int room_count_y)
    {
        LevelRoomSet level_set = new LevelRoomSet();
        if(level_set.LoadDirectory("Data/SetPieceRooms/deathmatch"))
        {
            List<Room> room_table = new List<Room>();

            var _room_table = new Room[room_count_x, room_count_y];

            int player_count = GameManager.Instance.PlayerTable.Count;
            int area = room_count_x * room_count_y;


            var item_range_list = new List<Level.ItemRange>();
            // For a 3 by 3 grid the area is 9, giving BOMB_UP (27, 45) and FLAME_UP (27, 63).
            item_range_list.Add(new Level.ItemRange(ItemType.BOMB_UP, new Point(area * 3, area * 5)));
            item_range_list.Add(new Level.ItemRange(ItemType.FLAME_UP, new Point(area * 3, area * 7)));



            for(int j = 0; j < room_count_y; ++j)
            {
                for(int i = 0; i < room_count_x; ++i)
                {
                    var room = level_set.GetRoomInstance();
                    if((i == room_count_x / 2) && (j == room_count_y / 2))
                    {
                        room_table.Insert(0, room);
                    }
                    else
                    {
                        room_table.Add(room);
                    }

                    _room_table[i, j] = room;
                }
            }

            // Every room adds its own links, so each neighbouring pair ends up connected from both
            // sides. Edge rooms skip the neighbours they lack, and lower j is the BOTTOM side.
            for(int j = 0; j < room_count_y; ++j)
                for(int i = 0; i < room_count_x; ++i)
                {
                    var current = _room_table[i,j];

                    if(i > 0)
                        current.AddConnection(_room_table[i - 1, j], Location.LEFT);   // West
                        
                    if(i < room_count_x - 1)
                        current.AddConnection(_room_table[i + 1, j], Location.RIGHT);  // East

                    if(j > 0)
                        current.AddConnection(_room_table[i, j - 1], Location.BOTTOM); // South

                    if(j < room_count_y - 1)
                        current.AddConnection(_room_table[i, j + 1], Location.TOP);    // North
                }

            // Items per room come from the player count, e.g. 2 players give (8, 16).
            return new Level(room_table, new Point(player_count * 4, player_count * 8), item_range_list.ToArray());
        }
        else
        {
            return null;
        }
    }
}
