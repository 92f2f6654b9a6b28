/*
 * A room technique that holds one ready-made Room plus an optional GridGenerator. It instantiates
 * rooms by copying the stored Room and letting the generator fill the copy's main grid. Its room
 * field is written and read through custom JSON hooks, which also turn data in the OldRoom layout
 * into a Room.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Utility.JSON;

[Serializable]
public class RoomSetPiece : RoomTechnique, ICustomSerializer
{
    /// <summary>
    /// Field layout read when itIsRefactoredRoom is false, then handed to a Room constructor.
    /// </summary>
    [Serializable]
    public class OldRoom
    {
        [SerializeField]
        public int padding;
        [SerializeField]
        public Point defaultPlayerSpawnPoint;
        [SerializeField]
        public List<Point> playerSpawnPointTable;
        [SerializeField]
        public List<Room.BuildingData> buildingDataTable;
        [SerializeField]
        public bool itLocks;
        [SerializeField]
        public bool itIsBossRoom;
        [SerializeField]
        public bool itIsSecretRoom;
        [SerializeField]
        public TileType[] floorTiles;
        [SerializeField]
        public TileType[] tileTable;
        [SerializeField]
        public int width;
        [SerializeField]
        public int height;
        [SerializeField]
        public List<ISpawner> spawnerTable;
    }

    [SerializeField]
    bool itIsRefactoredRoom;
    [JSONCustomSerializeField]
    Room room;
    [SerializeField]
    GridGenerator gridGenerator;

    public RoomSetPiece()
    {
    }

    public RoomSetPiece(Room room, GridGenerator grid_generator)
    {
        this.room = room;
        this.gridGenerator = grid_generator;
        itIsRefactoredRoom = true;
    }

    public Room Room { get { return room; } }

    public GridGenerator GridGenerator
    {
        get
        {
            return gridGenerator;
        }
        set
        {
            gridGenerator = value;
        }
    }

    public bool GenerateDestructibles { get { return gridGenerator != null ? gridGenerator.GenerateDestructibles : false; } }

    public bool GenerateIndestructibles { get { return gridGenerator != null ? gridGenerator.GenerateIndestructibles : false; } }

    /// <summary>
    /// Without a generator, the range falls back to 0.25 at both ends.
    /// </summary>
    public Vector2 DestructibleSpawnChanceRange { get { return gridGenerator != null ? gridGenerator.DestructibleSpawnChance : new Vector2(0.25f, 0.25f); } }

    public void ClearGenerator()
    {
        gridGenerator = null;
    }

    protected override Room InternalInstantiateRoom()
    {
        // Generation runs on the copy, so the stored room is never handed to the generator.
        Room room_copy = room.Clone();
        
        if (gridGenerator != null)
        {
            gridGenerator.GenerateGrid(room_copy.MainGrid, room_copy.Padding);
        }

        return room_copy;
    }

    /// <summary>
    /// Writes the stored room under the name room, whichever field info is passed.
    /// </summary>
    public void SerializeField(FieldInfo field_info, JSONWriter writer)
    {
        writer.SerializeField(room, "room");
    }

    public void DeserializeField(FieldInfo field_info, JSONReader reader)
    {
        // itIsRefactoredRoom is declared before room, and a false value selects the OldRoom
        // layout.
        if (itIsRefactoredRoom)
        {
            room = reader.DeserializeField(field_info.FieldType) as Room;
        }
        else
        {
            room = new Room(reader.DeserializeField(typeof(OldRoom)) as OldRoom);
        }

        // Once loaded, the data counts as the current layout, so the next save writes it in the
        // new form.
        itIsRefactoredRoom = true;
    }
}
