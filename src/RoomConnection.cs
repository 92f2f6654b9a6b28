/*
 * Describes a link between two rooms by their indices in a room list, with the end room's side set
 * to the opposite of the start side. Generate adds the connection to both rooms only when both
 * sides are still available and returns true; otherwise it changes nothing and returns false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class RoomConnection {
  [Serializable]
  struct Connection {
    public Location location;
    public int roomIndex;
  }

  public int RoomIndex { get; private set; }

  public Dictionary<Location, int> ConnectedRoomIndices { get; set; }

  public int StartRoomIndex { get; private set; }

  public Location StartLocation { get; private set; }

  public int EndRoomIndex { get; private set; }

  public Location EndLocation { get; private set; }

  public RoomConnection() {
  }

  public RoomConnection(int start_room_index, int end_room_index, Location start_location) {
    StartRoomIndex = start_room_index;
    StartLocation = start_location;
    EndRoomIndex = end_room_index;
    EndLocation = LocationHelper.GetOpposite(start_location);
  }

  /// <summary>
  /// Both indices must lie inside room_table, or the list indexer throws.
  /// </summary>
  public bool Generate(List<Room> room_table) {
    var start_room = room_table[StartRoomIndex];
    var end_room = room_table[EndRoomIndex];
    if (start_room.HasLocationAvailable(StartLocation) && 
        end_room.HasLocationAvailable(EndLocation)) {
      start_room.AddConnection(end_room, StartLocation, true);
      end_room.AddConnection(start_room, EndLocation, true);
      return true;
    }
    return false;
  }
}
