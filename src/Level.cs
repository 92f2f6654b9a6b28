/*
 * Holds the rooms of one level and prepares them for play. Rooms come from a constructor or from
 * JSON. For JSON, SerializeField and DeserializeField swap live Room references for RoomInstance
 * records that name each room's path and link neighbours by list index, and rebuild the links in
 * two passes on load. Initialize must run after the room table exists. It gives each room a
 * tileset, sets up enemy spawning per room, scatters item containers over destructible tiles in
 * Adventure games, picks FirstRoom and then raises LEVEL_INITIALIZED. Dispose releases the rooms.
 */
using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utility.Memory;
using Utility.JSON;

/// <summary>
/// A level is a sparsely connected sequence of Rooms.
/// This class manages how these rooms are positioned and their connections.
/// It is also responsible for managing items distributed in all rooms.
/// Procedurally generated levels are an importat use of the typed Level system.
/// </summary>
[Serializable]
public class Level : ICustomSerializer
{
    /// <summary>
    /// Pairs an item type with a Point of two values; LevelGenerator fills these values so they
    /// grow with the area of its room grid.
    /// </summary>
    [Serializable]
    public struct ItemRange
    {
        public ItemType itemType;
        public Point range;
        public ItemRange(ItemType item_type, Point range) { this.itemType = item_type; this.range = range; }
    }

    /// <summary>
    /// Serialized form of one link: the side of the room it leaves from, and the index in roomTable
    /// of the room on the other side.
    /// </summary>
    [Serializable]
    struct RoomConnection
    {
        public Location location;
        public int roomIndex;
        public RoomConnection(Location location, int room_index) { this.location = location; this.roomIndex = room_index; }
    }

    /// <summary>
    /// Serialized form of one room: the path its RoomTechnique is loaded from, plus its outgoing
    /// links.
    /// </summary>
    [Serializable]
    struct RoomInstance
    {
        public string path;
        public List<RoomConnection> connectionTable;
        public RoomInstance(string path) { this.path = path; this.connectionTable = new List<RoomConnection>(); }
    }

    /// <summary>
    /// Stored as RoomInstance records by SerializeField and DeserializeField below rather than as
    /// Room objects, because rooms refer to each other.
    /// </summary>
    [JSONCustomSerializeField]
    List<Room> roomTable = null;
    
    [SerializeField] Point roomItemRange = null;
    [SerializeField]    Level.ItemRange[] itemRangeTable = null;

    /// <summary>
    /// Spawner configuration loaded in Initialize for procedural levels.
    /// </summary>
    ProceduralEnemySpawnerData EnemySpawnData;
    
    public bool ItIsInitialized { get { return itIsInitialized; } }
    bool itIsInitialized = false;
    public List<Room> RoomTable { get { return roomTable; } }
    public Point ItemsPerRoomRange { get { return roomItemRange; } }
    public Level.ItemRange[] ItemRangeTable { get { return itemRangeTable; } }
    public Room FirstRoom { get; private set; }
    public int Seed { get; set; }
    public ProceduralEnemySpawner EnemySpawnManager {get; set;}

    /// <summary>
    /// Container counts used by DistributeItemContainers. Only the constructor taking crate and
    /// silver chest counts sets them, so levels built any other way stay at zero and get no
    /// containers.
    /// </summary>
    int crateCount = 0;
    int silverChestCount = 0;


    /// <summary>
    /// Empty constructor for serialization.
    /// </summary>
    public Level()
    {

    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="room_table">Room table.</param>
    public Level(List<Room> room_table, Point room_item_range, Level.ItemRange[] item_range_table)
    {
        roomTable = room_table;
        roomItemRange = room_item_range;
        itemRangeTable = item_range_table;
    }

    public Level(List<Room> room_table, int crate_count, int silver_chest_count)
    {
        roomTable = room_table;
        crateCount = crate_count;
        silverChestCount = silver_chest_count;
    }

    /// <summary>
    /// Initializes every room in table order, so the room table must be set first. Intro and boss
    /// rooms take their own tileset when one is given; all other rooms use the main one. With
    /// generate_enemies set, an existing EnemySpawnManager is used for the room. Otherwise a
    /// procedural spawner is built from the presets for the current player level and kept, so later
    /// rooms go through the first branch with that spawner.
    /// </summary>
    public void Initialize(TilesetResource tileset, TilesetResource intro_tileset, TilesetResource boss_room_tileset, bool generate_enemies = true)
    {
        // These empty presets stay in use when PlayerLevel matches no case of the switch below.
        ListEnemyPreset gruntPreset = new ListEnemyPreset();
        ListEnemyPreset majorPreset = new ListEnemyPreset();
        ListEnemyPreset shooterPreset = new ListEnemyPreset();


        foreach(Room room in roomTable)
        {
            if(room.ItIsIntro && intro_tileset != null)
            {
                room.Initialize(intro_tileset);
            }
            else if(room.ItIsBossRoom && boss_room_tileset != null)
            {
                room.Initialize(boss_room_tileset);
            }   
            else
            {
                room.Initialize(tileset); 
            }

            // generate all enemies and their spawn locations... only if true, duh! Do not generate if it is a multiplayer room
            if(generate_enemies == true)
            {
                //if the map already has an enemy spawn manager, use that to initialize everything, otherwise, do the procedurally generated method
                if(EnemySpawnManager != null)
                {
                    EnemySpawnManager.Initialize(room);
                }
                else // if not, it's a procedural level, so do the procedural method
                {                    
                    if (LevelManager.Instance.PlayerLevel != -1) // if it is not -1 (the deathmatch level), then load the data
                    {
                        // The spawner data asset named ProceduralEnemySpawnerData is loaded from
                        // Resources. Its per-level path arrays are read as index 0 grunt, 1 major,
                        // 2 shooter.
                        EnemySpawnData = ProceduralEnemySpawnerData.Instantiate(Resources.Load<ProceduralEnemySpawnerData>("ProceduralEnemySpawnerData"));
                        // PlayerLevel 0 to 3 selects the level1 to level4 paths, e.g. 2 reads
                        // level3EnemyPresetsPath. Any other value keeps the empty presets.
                        switch (LevelManager.Instance.PlayerLevel) // this switch determines which enemies to load into the presets, ugly but works and it's relatively simple
                        {
                            case 0:
                                gruntPreset = DeserializeEnemyPreset(EnemySpawnData.level1EnemyPresetsPath[0]);
                                majorPreset = DeserializeEnemyPreset(EnemySpawnData.level1EnemyPresetsPath[1]);
                                shooterPreset = DeserializeEnemyPreset(EnemySpawnData.level1EnemyPresetsPath[2]);
                                break;
                            case 1:
                                gruntPreset = DeserializeEnemyPreset(EnemySpawnData.level2EnemyPresetsPath[0]);
                                majorPreset = DeserializeEnemyPreset(EnemySpawnData.level2EnemyPresetsPath[1]);
                                shooterPreset = DeserializeEnemyPreset(EnemySpawnData.level2EnemyPresetsPath[2]);
                                break;
                            case 2:
                                gruntPreset = DeserializeEnemyPreset(EnemySpawnData.level3EnemyPresetsPath[0]);
                                majorPreset = DeserializeEnemyPreset(EnemySpawnData.level3EnemyPresetsPath[1]);
                                shooterPreset = DeserializeEnemyPreset(EnemySpawnData.level3EnemyPresetsPath[2]);
                                break;
                            case 3:
                                gruntPreset = DeserializeEnemyPreset(EnemySpawnData.level4EnemyPresetsPath[0]);
                                majorPreset = DeserializeEnemyPreset(EnemySpawnData.level4EnemyPresetsPath[1]);
                                shooterPreset = DeserializeEnemyPreset(EnemySpawnData.level4EnemyPresetsPath[2]);
                                break;
                        }

                        EnemySpawnManager = new ProceduralEnemySpawner(gruntPreset, majorPreset, shooterPreset);
                    }
                }
            }
        }

        // Containers are placed only in Adventure games, using the main tileset's prefab for the
        // container tiles.
        if(GameManager.Instance.GameType == GameType.Adventure)
        {
            // generate the containers
            DistributeItemContainers(tileset.Prefab);
        }

        // make the first room the starting room... it isn't using this anywhere else at this moment, so NBD!
        if(roomTable.Count > 0)
        {
            // Defaults to the first room in the table and is replaced by the first intro room
            // found, if any. An empty table leaves FirstRoom unset.
            FirstRoom = roomTable[0];
            foreach(Room room in roomTable)
            {
                if(room.ItIsIntro)
                {
                    FirstRoom = room;
                    break;
                }
            }
        }

        // Set before the event is raised so listeners see the level as initialized.
        itIsInitialized = true;

        GameManager.Instance.HandleGameEvent(GameEventType.LEVEL_INITIALIZED, null);
    }

    /// <summary>
    /// Clears level memory.
    /// </summary>
    public void Dispose()
    {
        // Disposes each room; the table itself is left in place.
        foreach(Room room in roomTable)
        {
            room.Dispose();
        }
    }

    /// <summary>
    /// Turns each room into a RoomInstance holding its path and, for every entry in its
    /// ConnectedRoomTable, the location plus the index of the connected room in roomTable. The
    /// array is written under the field's own name so DeserializeField can read it back. Example:
    /// with rooms A and B where A links RIGHT to B, A is stored with connection (RIGHT, 1).
    /// </summary>
    public void SerializeField(FieldInfo field_info, JSONWriter writer)
    {
        RoomInstance[] roomInstanceTable = new RoomInstance[roomTable.Count];

        for(int i = 0; i < roomTable.Count; ++i)
        {
            Room room = roomTable[i];

            RoomInstance roomInstance = new RoomInstance(room.Path);

            if(room.ConnectedRoomTable != null)
            {
                foreach(KeyValuePair<Location, Room> pair in room.ConnectedRoomTable)
                {
                    // Links are kept as list positions so the reader can rebuild them once every
                    // room exists again. IndexOf searches the whole table for each link.
                    int room_index = roomTable.IndexOf(pair.Value);
                    roomInstance.connectionTable.Add(new RoomConnection(pair.Key, room_index));
                }
            }

            roomInstanceTable[i] = roomInstance;
        }

        writer.SerializeField(roomInstanceTable, field_info.Name);
    }

    /// <summary>
    /// Rebuilds roomTable from RoomInstance records in two passes. First every room is loaded from
    /// its path in saved order, so stored indices point at the right rooms. Then each stored link
    /// is applied in both directions, and only when both rooms still report the needed side free. A
    /// link recorded by both rooms therefore depends on those sides still being free when it is
    /// met.
    /// </summary>
    public void DeserializeField(FieldInfo field_info, JSONReader reader)
    {
        RoomInstance[] room_instance_table = (RoomInstance[])reader.DeserializeField(typeof(RoomInstance[]));
        roomTable = new List<Room>();

        for(int i = 0; i < room_instance_table.Length; ++i)
        {
            var roomInstance = room_instance_table[i];

            var roomTechnique = RoomTechnique.Load(roomInstance.path);
            roomTable.Add(roomTechnique.InstantiateRoom());
        }

        for(int i = 0; i < room_instance_table.Length; ++i)
        {
            RoomInstance roomInstance = room_instance_table[i];
            foreach(RoomConnection connection in roomInstance.connectionTable)
            {
                var from_room = roomTable[i];
                var to_room = roomTable[connection.roomIndex];

                // The target room's side faces back: a RIGHT link from room 0 to room 1 is added
                // to room 1 under the opposite of RIGHT.
                var opposite = LocationHelper.GetOpposite(connection.location);

                if(from_room.HasLocationAvailable(connection.location) &&
                to_room.HasLocationAvailable(opposite))
                {
                    from_room.AddConnection(to_room, connection.location);
                    to_room.AddConnection(from_room, opposite);
                }
            }
        }
    }

    /// <summary>
    /// Reads the JSON file at json_path and returns the ListEnemyPreset wrapped in its
    /// JSONSerializableBase.
    /// </summary>
    public ListEnemyPreset DeserializeEnemyPreset(string json_path)
    {
        var reader = new JSONReader();
        return reader.Deserialize<JSONSerializableBase<ListEnemyPreset>>(FileHelper.ReadJSON(json_path)).Instance;
    }

    /// <summary>
    /// Places crates (CHEST_COMMON) and silver chests (CHEST_RARE) on destructible tile spawners.
    /// First it collects candidate spawners per room. Start rooms offer one random destructible
    /// spawner, and Building and Standard rooms offer all of theirs. Other room types and rooms
    /// without candidates are left out. It then runs rounds over the collected rooms in random
    /// order. Each round places at most one container per room and takes that spawner out of the
    /// room's list. Rounds continue until both counts reach zero or every room is used up.
    /// </summary>
    void DistributeItemContainers(Tileset tileset)
    {
        // Working copies of the counts; the fields keep the configured totals.
        bool ShouldSpawnCrates = crateCount > 0;
        int crates = crateCount;
        bool ShouldSpawnSilverChests = silverChestCount > 0;
        int silverChests = silverChestCount;

        var room_tile_spawner_table = new Dictionary<Room, List<TileSpawner>>();
        foreach(var room in roomTable)
        {
            // Rooms with no spawner table on the main grid get nothing.
            if(room.MainGrid.TileSpawnerTable == null)
                continue;

            List<TileSpawner> spawner_list;
            switch(room.Type)
            {
                case RoomType.Start:
                    // Exclude the safezone around the start location
                    var spawner_table = GetDestructibleSpawners(room);
                
                    // Couldn't find a spawn point
                    if(spawner_table.Count == 0)
                        continue;

                    // In the first level we'll always spawn the first item obtainable in the main start room
                    spawner_list = new List<TileSpawner>();
                    // Only one spawner is kept for the start room, so it receives at most one
                    // container over the whole run.
                    spawner_list.Add(spawner_table[UnityEngine.Random.Range(0, spawner_table.Count)]);
                    break;
                case RoomType.Building:
                case RoomType.Standard:
                    spawner_list = GetDestructibleSpawners(room);
                    break;
                default:
                    continue;
            }

            // Couldn't find a spawn point
            if(spawner_list.Count == 0)
                continue;

            room_tile_spawner_table.Add(room, spawner_list);
        }

        // Each outer pass is one round. A room leaves the table only when it is visited with an
        // empty list, so once spawners run out the loop ends after at most one more round.
        while((ShouldSpawnCrates || ShouldSpawnSilverChests) && room_tile_spawner_table.Count > 0)
        {
            // Copy of the keys for this round. Rooms are drawn from it without repeats while the
            // dictionary itself may lose rooms.
            var room_list = new List<Room>(room_tile_spawner_table.Keys);
            while(0 < room_list.Count)
            {
                // Pick an available room
                int room_index = UnityEngine.Random.Range(0, room_list.Count);
                var room = room_list[room_index];
                room_list.RemoveAt(room_index);

                List<TileSpawner> spawner_table;
                if(room_tile_spawner_table.TryGetValue(room, out spawner_table))
                {
                    // Only generate a spawner if there're available spawn points
                    if(0 < spawner_table.Count)
                    {
                        TileType container_type;
                        // With only one kind left, that kind is placed; with both left, the draw
                        // below decides.
                        if(!ShouldSpawnSilverChests)
                                container_type = TileType.CHEST_COMMON;
                        
                        else if(!ShouldSpawnCrates)
                                container_type = TileType.CHEST_RARE;
                        
                        else
                        {
                            // Range(0, 100) yields 0 to 99. Values 11 to 99 (89 of 100) give a
                            // crate, and 0 to 10 (11 of 100) give a silver chest.
                            container_type = UnityEngine.Random.Range(0, 100) > 10 ? TileType.CHEST_COMMON : TileType.CHEST_RARE;
                        }

                        int spawner_index = UnityEngine.Random.Range(0, spawner_table.Count);
                        // The spawner is initialized with the tileset's prefab for the chosen
                        // container, then removed so it cannot be picked again.
                        spawner_table[spawner_index].Initialize(tileset.GetTilePrefab(container_type));
                        spawner_table.RemoveAt(spawner_index);

                        switch (container_type)
                        {
                            case TileType.CHEST_COMMON:
                                crates--;
                                break;
                            case TileType.CHEST_RARE:
                                silverChests--;
                                break;
                        }
                    }
                    else
                    {
                        // A room with no spawners left is dropped from later rounds.
                        room_tile_spawner_table.Remove(room);
                    }
                }

                // Recomputed after every room visit, so the round stops as soon as the last
                // container is placed.
                ShouldSpawnCrates = 0 < crates;
                ShouldSpawnSilverChests = 0 < silverChests;

                // Stop once no crates nor silver chests remain
                if(!ShouldSpawnCrates && !ShouldSpawnSilverChests)
                    break;
            }
        }
    }

    /// <summary>
    /// Collects the non-null spawners of the room's main grid whose tile is DESTRUCTIBLE and lies
    /// outside the room's safe zone of radius 3.0. The list is pre-sized to the grid's
    /// DestructibleCount.
    /// </summary>
    List<TileSpawner> GetDestructibleSpawners(Room room)
    {
        TileSpawner[] spawner_table = room.MainGrid.TileSpawnerTable;
        List<TileSpawner> spawner_list = new List<TileSpawner>(room.MainGrid.DestructibleCount);
        
        // Exclude the safezone around the start location
        foreach(var spawner in spawner_table)
        {
            if(spawner == null)
                continue;

            // Destructibles
            if(spawner.TileType == TileType.DESTRUCTIBLE && !room.IsInSafeZone(spawner.Tile, 3.0f))
                spawner_list.Add(spawner);
        }

        return spawner_list;
    }

}
