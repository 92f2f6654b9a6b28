using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that crawls the possibilities and generates a valid level procedurally
/// </summary>
public class ProceduralLevelGenerator
{
    /// <summary>
    /// One cell of the layout. distanceFromStart starts at int.MaxValue to mean unreached until a
    /// connection lowers it; connectionTable is keyed by the side of this room.
    /// </summary>
    public class ProceduralRoom
    {
        public RoomType type;
        public int distanceFromStart;
        public Point gridPosition;
        public Dictionary<Location, ProceduralRoom> connectionTable;
        public Room room;
        public RoomSize size;
        public ProceduralRoom(RoomType type, Point grid_position)
        {
            this.type = type;
            gridPosition = grid_position;
            distanceFromStart = int.MaxValue;
            connectionTable = new Dictionary<Location, ProceduralRoom>();
            size = RoomSize.None;
        }
    }

    private ProceduralRoom bossRoom; // Boss room gets special treatment, so we remember it separately

    private List<RoomPool> roomPoolTable; // All rooms loaded per io
    private string finalPath;
    private string level;

    private List<RoomType> specialRoomTypePool; // List used to allocate special rooms on the grid

    private Point totalRange, itemRange, buildingRange, distanceRange;
    private Point crateRange, silverChestRange;

    private List<LevelSetPiece.RoomData> roomData;
    private int totalNumber, itemNumber, buildingNumber, pathDistance;

    private bool firstLevelOn, finalLevelOn;

    public Level finalLevel;

    public int Seed { get; private set; }

    /// <summary>
    /// Mandatory constructor: Defines the range for number of rooms, special room type
    /// </summary>
    /// <param name="level">Name of the level whose room files are parsed</param>
    /// <param name="total_room">Total number of rooms to generate</param>
    /// <param name="item_room">Number of item rooms to generate</param>
    /// <param name="building_room">Number of rooms to generate</param>
    /// <param name="path_size">Defines distance between start and boss rooms (path_size.y - path_size.x >= 1)</param>
    /// <param name="seed">Seed used by the randomizer - Use 0 to ignore</param>
    public ProceduralLevelGenerator (string level, List<LevelSetPiece.RoomData> room_data, 
        Point total_room, Point item_room, Point building_room, Point path_size, 
        Point crate, Point silver_chest, float connection_chance, 
        bool first_level = false, bool final_level = false, int seed = 0)
    {
        this.level = level;
        this.roomData = room_data;

        // Assign user-set variables
        this.totalRange = total_room;
        this.itemRange = item_room;
        this.buildingRange = building_room;
        this.distanceRange = path_size;
        this.crateRange = crate;
        this.silverChestRange = silver_chest;
        this.connectionChance = connection_chance;
        this.firstLevelOn = first_level;
        this.finalLevelOn = final_level;

        // --- Randomizer seed ---
        if (seed == 0)
        {
            // Seed 0 means take one from the clock. The cast keeps only the low 32 bits of Ticks
            // and the sum may wrap negative, which InitState accepts.
            this.Seed = (int)System.DateTime.Now.Ticks + UnityEngine.Random.Range(0, 50000);
        }
        else
        {
            this.Seed = seed;
        } 
        // InitState reseeds Unity's shared random state, so every later UnityEngine.Random draw,
        // here and elsewhere, follows this seed.
        UnityEngine.Random.InitState(this.Seed);
    }
    

    public ProceduralRoom StartRoom { get; private set; }
    public ProceduralRoom[,] RoomGrid { get; private set; }
    public List<ProceduralRoom> RoomList { get; private set; }
    public Stack<ProceduralRoom> MainPath { get; private set; }

    private float connectionChance;

    public Level generateLevel ()
    {
        // Grab number of rooms
        totalNumber = UnityEngine.Random.Range(totalRange.x, totalRange.y + 1); // Minimum (boss + start)
        // Int Range excludes its upper bound, so each + 1 makes y inclusive: (5, 8) gives 5 to 8.
        itemNumber = UnityEngine.Random.Range(itemRange.x, itemRange.y + 1);
        buildingNumber = UnityEngine.Random.Range(buildingRange.x, buildingRange.y + 1);
        pathDistance = UnityEngine.Random.Range(distanceRange.x, distanceRange.y + 1);

        Initialize();
        GenerateRoomPool(); // Prepares a list of rooms to match the statistics

        // Failure restarts everything: Initialize clears the lists and grid and all counts are
        // redrawn.
        if (!GenerateMainPath(pathDistance))
        {
            Debug.LogWarning("ProceduralLevelGenerator was unable to place boss room!");
            Seed = (int)System.DateTime.Now.Ticks + UnityEngine.Random.Range(0, 50000);
            return generateLevel();
        }
        GenerateOtherRooms(); // This function generates all remaining rooms and it's connections based on the main path
        GenerateAdditionalConnections();
        // Sizes come after every connection exists, since extra links can lower a room's
        // distanceFromStart.
        GetRoomSize();

        // Assign special types
        if (firstLevelOn)
        {
            // On the first level one Item and one Building go on the main path first. List.Remove
            // drops a single occurrence of each from the pool so they are not placed twice, and
            // does nothing if the pool holds none.
            AsignSpecialRooms(MainPath, new List<RoomType> { RoomType.Item, RoomType.Building });
            specialRoomTypePool.Remove(RoomType.Item);
            specialRoomTypePool.Remove(RoomType.Building);
        }

        // Runs after all connections exist, because TryAsignRoomType checks connected neighbours.
        AsignSpecialRooms(RoomList, specialRoomTypePool); // This should be the last thing assigned from the table so nothing conflicts
        finalLevel = new Level(GenerateSecretRooms(GenerateRooms()), UnityEngine.Random.Range(crateRange.x, crateRange.y), UnityEngine.Random.Range(silverChestRange.x, silverChestRange.y));
        finalLevel.Seed = Seed;

        return finalLevel;
    }

    /// <summary>
    /// Parse level files and store them in a list
    /// </summary>
    private void Initialize ()
    {
        // Create lists (or clear them if already created)
        if (roomPoolTable == null)
        {
            roomPoolTable = new List<RoomPool>();
            RoomList = new List<ProceduralRoom>();
            MainPath = new Stack<ProceduralRoom>();
            specialRoomTypePool = new List<RoomType>();
        }
        else
        {
            roomPoolTable.Clear();
            RoomList.Clear();
            MainPath.Clear();
            specialRoomTypePool.Clear();
        }

        // Reset startRoom and grid
        RoomGrid = new ProceduralRoom[totalNumber * 2, totalNumber * 2];
        // Parse game files
        finalPath = FileHelper.ConcatenatePath(new string[] { "Levels", level, "rooms" });
        foreach (var room in roomData) {
            // One pool per RoomData, all reading from the level's rooms folder with the level's
            // number (level1 reads Lvl1_ files).
            roomPoolTable.Add(new RoomPool(room, this.finalPath, (int)Enum.Parse(typeof(LevelEnum), level)));
        }
    }

    /// <summary>
    /// Creates a list for special rooms, using statistics defined at constructor
    /// </summary>
    private void GenerateRoomPool ()
    {
        // Generate rooms
        for (int i = 0; i < itemNumber; i++)
        {
            // Inserting at a random index keeps the pool shuffled; Range(0, 0) returns 0, so the
            // first insert lands at index 0.
            specialRoomTypePool.Insert(UnityEngine.Random.Range(0, specialRoomTypePool.Count), RoomType.Item);
        }
        for (int i = 0; i < buildingNumber; i++)
        {
            specialRoomTypePool.Insert(UnityEngine.Random.Range(0, specialRoomTypePool.Count), RoomType.Building);
        }
    }

    /// <summary>
    /// Generates a path between start and boss room
    /// </summary>
    /// <param name="distance_to_boss">Distance between start and boss rooms</param>
    /// <returns>False if it is unable to place boss room</returns>
    private bool GenerateMainPath (int distance_to_boss)
    {
        // Create the Start room and push it to the main path
        StartRoom = new ProceduralRoom(RoomType.Start, new Point(totalNumber, totalNumber));
        StartRoom.distanceFromStart = 0;
        // MainPath holds every room behind the tip, so the boss is placed once distance_to_boss
        // rooms follow the start. With 3 the path is start, three standard rooms, boss; MainPath
        // ends holding the start and those three, never the boss.
        var lastRoom = StartRoom;
        // The grid is twice totalNumber per side with the start in the centre, and
        // GetEmptyNeighbors keeps new rooms off the outer ring. With totalNumber 10 the grid is
        // 20x20, the start sits at (10,10) and rooms land in cells 1 to 18.
        RoomGrid[totalNumber, totalNumber] = StartRoom;
        RoomList.Add(lastRoom);

        // Check the distance
        // If the distance is less than path_size.y, then we still need more rooms
        // Defines a sort of depth first search
        while (MainPath.Count <= distance_to_boss)
        {
            // If the distance equals the distance to boss, then we have to place the boss room
            bool itIsBossRoom = MainPath.Count == distance_to_boss;

            // Get empty neighbors, depending if it's boss room or not
            Dictionary<Location, Point> neighbors = GetEmptyNeighbors(lastRoom, itIsBossRoom);

            // Are all the possible connections filled?
            if (neighbors.Count == 0)
            {
                Debug.LogWarning(itIsBossRoom ? "Boss room could not be placed, rolling back!" : "Path is blocked, rolling back!");

                // Can the path lead higher?
                if (MainPath.Count == 0)
                {
                    // An empty MainPath means the start itself has no free side left.
                    return false; // Something went wrong
                }

                // Backtracking pops the room before the dead end and retries from it. The
                // abandoned room stays in the grid, in RoomList and in its connection, so the
                // retry has to pick another cell.
                lastRoom = MainPath.Pop(); // Outpath, go back a room and try again

                continue; // Reset the loop starting from the room before the last
            }

            // Choose random direction from candidates
            var newPos = neighbors.ElementAt(UnityEngine.Random.Range(0, neighbors.Count));

            // Create next room
            var newRoom = new ProceduralRoom(itIsBossRoom ? RoomType.Boss : RoomType.Standard, newPos.Value);

            // Set connections
            AddRoomConnection(lastRoom, newRoom, newPos.Key);

            // Advance timeline
            MainPath.Push(lastRoom);

            // Saving new room
            lastRoom = newRoom;
            RoomGrid[newRoom.gridPosition.x, newRoom.gridPosition.y] = lastRoom;
            RoomList.Add(lastRoom);
        }

        // We did it! We generated a boss room!
        return true;
    }

    /// <summary>
    /// Fills all empty rooms with standard rooms
    /// </summary>
    private void GenerateOtherRooms()
    {
        // Create a copy of roomList
        List<ProceduralRoom> usedRooms = new List<ProceduralRoom>(pathDistance + 1);

        int count = 0;
        // Rooms that new branches may grow from. The boss is never a source, nor the start on the
        // first level, so those keep only their main path link.
        foreach (var room in RoomList)
        {
            switch (room.type)
            {
                case RoomType.Start:
                    if (firstLevelOn) continue;
                    break;
                case RoomType.Boss:
                    continue;
            }
            usedRooms.Add(room);
        }

        // Calculate the number of rooms to generate
        int numberOfRooms = totalNumber - (pathDistance);
        // The main path already placed pathDistance + 2 rooms, plus any left behind by
        // backtracking. With totalNumber 12 and pathDistance 4 it placed 6, and this loop adds 8
        // more.
        while (count < numberOfRooms) // While we don't have enough rooms to fill totalRoom
        {
            // Choose a random room to generate a new room
            var srcRoom = usedRooms[UnityEngine.Random.Range(0, usedRooms.Count)];
            var neighbors = GetEmptyNeighbors(srcRoom);
            if (neighbors.Count > 0) // Add new room
            {
                // Grab a random neighbor
                var neighbor = neighbors.ElementAt(UnityEngine.Random.Range(0, neighbors.Count));

                // Create room, set connections and add to grid and RoomList
                var newRoom = new ProceduralRoom(RoomType.Standard, neighbor.Value);
                if (srcRoom.connectionTable.ContainsKey(neighbor.Key))
                {
                    Debug.Log("What?");
                }
                AddRoomConnection(srcRoom, newRoom, neighbor.Key);
                RoomGrid[newRoom.gridPosition.x, newRoom.gridPosition.y] = newRoom;
                RoomList.Add(newRoom);
                // New rooms become sources too, so branches can grow off branches.
                usedRooms.Add(newRoom);
                count++;
            }
            //else Do nothing, no space available
        }
    }

    /// <summary>
    /// Adds extra connections, adding a little bit of randomization to the mix
    /// Also, it avoids the idea of creating new paths
    /// </summary>
    private void GenerateAdditionalConnections()
    {
        // Boss and first-level start are skipped here and as neighbours, so they gain no extra
        // doors.
        foreach (var room in RoomList)
        {
            if (room.type == RoomType.Boss || (firstLevelOn && room.type == RoomType.Start)) continue;
            var roomNeighbors = GetUnconnectedNeighbors(room);
                
            if (roomNeighbors.Count == 0) continue;

            // Each unlinked neighbour pair is rolled from both rooms, since a link made from one
            // side fills the other room's table. With connectionChance 0.3 a pair ends linked with
            // chance 1 - 0.7 x 0.7 = 0.51.
            foreach (var neighbor in roomNeighbors)
            {
                if (neighbor.Value.type == RoomType.Boss || (firstLevelOn && neighbor.Value.type == RoomType.Start)) continue;
                // Float Range includes both ends, so a chance of 1 or more always links.
                if (connectionChance >= UnityEngine.Random.Range(0f, 1f)) // Test probability
                {
                    AddRoomConnection(room, neighbor.Value, neighbor.Key);
                }
            }
        }
    }

    private void GetRoomSize()
    {
        //Small: 1x1
        //Medium: 2x:
        //Big: 2x2

        foreach (var room in RoomList)
        {
            // The start and its direct neighbours are always Small.
            if (room.distanceFromStart < 2)
            {
                room.size = RoomSize.Small;
                continue;
            }

            // Probability table for different distances
            if (room.distanceFromStart < 4 && room.distanceFromStart >= 2)
            {
                // Range(1, 100) yields 1 to 99. At distance 2 or 3, 1 to 49 gives Small and 50 to
                // 99 Medium.
                int measurement = UnityEngine.Random.Range(1, 100);
                if (measurement < 50)
                    room.size = RoomSize.Small;
                else
                    room.size = RoomSize.Medium;
            }
            else if (room.distanceFromStart == 4)
            {
                // At distance 4: 1 to 24 Big, 25 to 49 Small, 50 to 99 Medium.
                int measurement = UnityEngine.Random.Range(1, 100);
                if (measurement < 25)
                    room.size = RoomSize.Big;
                else if (measurement < 50)
                    room.size = RoomSize.Small;
                else
                    room.size = RoomSize.Medium;
            }
            else if (room.distanceFromStart > 4)
            {
                // Beyond 4: 1 to 29 Small, 30 to 49 Big, 50 to 99 Medium.
                int measurement = UnityEngine.Random.Range(1, 100);
                if (measurement < 30)
                    room.size = RoomSize.Small;
                else if (measurement < 50)
                    room.size = RoomSize.Big;
                else
                    room.size = RoomSize.Medium;
            }
        }
    }

    /// <summary>
    /// Adds room connection on reference tables
    /// </summary>
    /// <param name="room">Room to connect</param>
    /// <param name="room_to_connect">Room to connect to</param>
    /// <param name="connection_location">Location of connection relative to the room</param>
    private void AddRoomConnection(ProceduralRoom room, ProceduralRoom room_to_connect, Location connection_location)
    {
        // Create connection from both sides
        room.connectionTable.Add(connection_location, room_to_connect);
        // Dictionary.Add throws if either side is already taken; callers only pass sides reported
        // empty or unconnected by the neighbour queries.
        room_to_connect.connectionTable.Add(LocationHelper.GetOpposite(connection_location), room);

        // Setting the distance so we are able to find boss/item rooms
        if (room.distanceFromStart < room_to_connect.distanceFromStart)
        {
            // Only the two endpoints change and nothing propagates further; equal distances change
            // nothing. Rooms at 2 and 5 leave the second at 3.
            room_to_connect.distanceFromStart = room.distanceFromStart + 1;
        } else if (room_to_connect.distanceFromStart < room.distanceFromStart)
        {
            room.distanceFromStart = room_to_connect.distanceFromStart + 1;
        }
    }

    /// <summary>
    /// Mandatory function to succesfully assign special rooms without conflicts
    /// </summary>
    /// <param name="room_list">Room list used for asignation</param>
    /// <param name="room_type_list">List with room types to asign</param>
    private void AsignSpecialRooms (IEnumerable<ProceduralRoom> room_list, List<RoomType> room_type_list)
    {
        /*
         * This function is mandatory since Item rooms can conflict with boss rooms.
         * Therefore we need an special algorithm to select a proper room and go on with the game
         */
        // Create a list with standard rooms
        List<ProceduralRoom> availableRooms = new List<ProceduralRoom>();
        foreach (var proceduralRoom in room_list)
        {
            // Only Standard rooms at distance 2 or more qualify, so the start and rooms touching
            // it never turn special. A room leaves the list once it takes a type, so none gets
            // two.
            if (proceduralRoom.type == RoomType.Standard && proceduralRoom.distanceFromStart > 1) availableRooms.Add(proceduralRoom);
        }

        // Create a list parallel to available rooms to account rooms placed, so we don't repeat
        var parallelRoomList = new List<int>(availableRooms.Count);

        // Assign rooms without conflict
        int randomRoomIndex; // Auxiliar variable
        foreach (var roomType in room_type_list)
        {
            // Check if there are any rooms available
            if (availableRooms.Count == 0)
            {
                // Types still left when candidates run out are not placed.
                break;
            }

            randomRoomIndex = UnityEngine.Random.Range(0, availableRooms.Count);

            switch (roomType)
            {
                case RoomType.Item:
                case RoomType.Building:
                    // Clear parallel room list
                    parallelRoomList.Clear(); 

                    // Populate it
                    for (int i = 0; i < availableRooms.Count; i++)
                    {
                        // Indices into availableRooms, rebuilt for each type because a successful
                        // RemoveAt shifts them.
                        parallelRoomList.Add(i);
                    }

                    // Try to place room
                    while (parallelRoomList.Count > 0)
                    {
                        // Try to place room
                        var parallelRoomListIndex = UnityEngine.Random.Range(0, parallelRoomList.Count); // Grab room index
                        randomRoomIndex = parallelRoomList[parallelRoomListIndex];

                        // Candidates are tried in random order until one passes; if every one
                        // fails the type is not placed.
                        if (TryAsignRoomType(availableRooms[randomRoomIndex], roomType)) 
                        {
                            availableRooms.RemoveAt(randomRoomIndex); // Remove room
                            break;
                        } else
                        {
                            parallelRoomList.RemoveAt(parallelRoomListIndex);
                        }                       
                    }
                    if (parallelRoomList.Count == 0)
                        Debug.Log("An Item room could not be assigned!");
                    break;

                default:
                    randomRoomIndex = UnityEngine.Random.Range(0, availableRooms.Count); // Randomize room to pick
                    availableRooms[randomRoomIndex].type = roomType;
                    availableRooms.RemoveAt(randomRoomIndex);
                    break;
            }
        }
    }

    /// <summary>
    /// Checks if room can have special type
    /// </summary>
    /// <param name="procedural_room">Room to try to apply special type to</param>
    /// <param name="room_type">Type to conflict</param>
    /// <returns>True if room type can be applied</returns>
    private bool TryAsignRoomType(ProceduralRoom procedural_room, RoomType room_type)
    {
        // Only connected rooms count, so a grid-adjacent room without a door does not block. A
        // room touching one of the same type is refused, and an Item room may not open onto the
        // boss.
        foreach (var room in procedural_room.connectionTable.Values)
        {
            if (room.type == room_type || (room_type == RoomType.Item && room.type == RoomType.Boss)) // Collision!
            {
                return false;
            }
        }

        procedural_room.type = room_type;
        return true;
    }

    /// <summary>
    /// Uses the special room type table to choose one room at random and pop the type
    /// to check its amount at the special room 
    /// </summary>
    /// <param name="room_type">Special room type target</param>
    /// <param name="room_list">List to take a room from</param>
    private void AssignSpecialRoomType (RoomType room_type, List<ProceduralRoom> room_list)
    {
        // Get special room index
        int roomTypeIndex = specialRoomTypePool.IndexOf(room_type);

        // Verify room type quantity in list
        if (-1 < roomTypeIndex)
        {
            // Pop one special room and assign its type to a room at random
            specialRoomTypePool.RemoveAt(roomTypeIndex);

            // room_list must be non-empty when the type is found; an absent type changes nothing.
            int randomRoomIndex = UnityEngine.Random.Range(0, room_list.Count); // Randomize room to pick
            room_list[randomRoomIndex].type = room_type;
            room_list.RemoveAt(randomRoomIndex);
        }
    }

    /// <summary>
    /// Returns a table of valid rooms to spawn around it
    /// </summary>
    /// <param name="room">Room to search valid locations around it</param>
    /// <param name="it_is_boss_room">Boss rooms have special locations, so they need to be set to true if it is a boss room</param>
    /// <returns></returns>
    private Dictionary<Location, Point> GetEmptyNeighbors (ProceduralRoom room, bool it_is_boss_room = false)
    {
        // Search valid locations on the neighbors
        int xGrid = room.gridPosition.x, yGrid = room.gridPosition.y;
        // The bounds below keep new cells between 1 and length - 2 on each axis, so the one-step
        // lookups in GetUnconnectedNeighbors stay inside the grid.
        var availableLocations = new Dictionary<Location, Point>();

        // Test it to be inside the grid and to be empty
        if (yGrid < RoomGrid.GetLength(1) - 2 &&
            RoomGrid[xGrid, yGrid + 1] == null)
            availableLocations.Add(Location.TOP, new Point(xGrid, yGrid + 1));

        if (xGrid < RoomGrid.GetLength(0) - 2 &&
            RoomGrid[xGrid + 1, yGrid] == null)
            availableLocations.Add(Location.RIGHT, new Point(xGrid + 1, yGrid));

        if (yGrid > 1 &&
            RoomGrid[xGrid, yGrid - 1] == null)
            availableLocations.Add(Location.BOTTOM, new Point(xGrid, yGrid - 1));

        if (xGrid > 1 &&
            RoomGrid[xGrid - 1, yGrid] == null)
            availableLocations.Add(Location.LEFT, new Point(xGrid - 1, yGrid));

        // The boss is only entered vertically; on the first and final levels only from below, so
        // its single door is on its bottom side.
        if (it_is_boss_room) // Only vertical locations can be free!
        {
            availableLocations.Remove(Location.RIGHT);
            availableLocations.Remove(Location.LEFT);

            if (firstLevelOn || finalLevelOn) availableLocations.Remove(Location.BOTTOM);
        }
        else if (firstLevelOn && room == StartRoom)
        {
            // The first-level start may only grow downward and is left out of branching and extra
            // links, so it keeps one exit at the bottom.
            availableLocations.Remove(Location.TOP);
            availableLocations.Remove(Location.RIGHT);
            availableLocations.Remove(Location.LEFT);
        }

        return availableLocations;
    }

    /// <summary>
    /// Gets a table of rooms that are neighbors to the given room but not connected to it
    /// </summary>
    /// <param name="room">Room to search its neighbors</param>
    /// <returns>Table containing any neighboring room not yet connected to parameter</returns>
    private Dictionary<Location, ProceduralRoom> GetUnconnectedNeighbors(ProceduralRoom room)
    {
        Dictionary<Location, ProceduralRoom> connectedRooms = new Dictionary<Location, ProceduralRoom>();
        ProceduralRoom neighbor;
        // Sides already in connectionTable are skipped, so only grid-adjacent rooms without a door
        // are returned.
        if (!room.connectionTable.ContainsKey(Location.TOP) && room.gridPosition.y < RoomGrid.GetLength(1) - 1)
        {
            neighbor = RoomGrid[room.gridPosition.x, room.gridPosition.y + 1];
            if (neighbor != null) connectedRooms.Add(Location.TOP, neighbor);
        }
        if (!room.connectionTable.ContainsKey(Location.RIGHT) && room.gridPosition.x < RoomGrid.GetLength(0) - 1)
        {
            neighbor = RoomGrid[room.gridPosition.x + 1, room.gridPosition.y];
            if (neighbor != null) connectedRooms.Add(Location.RIGHT, neighbor);
        }
        if (!room.connectionTable.ContainsKey(Location.BOTTOM) && 0 < room.gridPosition.y)
        {
            neighbor = RoomGrid[room.gridPosition.x, room.gridPosition.y - 1];
            if (neighbor != null) connectedRooms.Add(Location.BOTTOM, neighbor);
        }
        if (!room.connectionTable.ContainsKey(Location.LEFT) && 0 < room.gridPosition.x)
        {
            neighbor = RoomGrid[room.gridPosition.x - 1, room.gridPosition.y];
            if (neighbor != null) connectedRooms.Add(Location.LEFT, neighbor);
        }
        return connectedRooms;
    }

    /// <summary>
    /// Translates room list containing information on levels to a list containing level infomation
    /// </summary>
    /// <returns>List with rooms to spawn</returns>
    private List<Room> GenerateRooms ()
    {
        var newRoomTable = new List<Room>();
        
        // Every room needs its Room before linking, because each link references the neighbour's
        // Room; hence two passes.
        foreach (var proceduralRoom in RoomList)
        {
            proceduralRoom.room = GetRandomRoom(proceduralRoom.type, proceduralRoom.size);
            proceduralRoom.room.RoomSize = proceduralRoom.size;
            proceduralRoom.room.ItIsStartRoom = proceduralRoom.type == RoomType.Start;
        }
        foreach (var procedural_room in RoomList)
        {
            foreach (Location location in procedural_room.connectionTable.Keys)
            {
                // A side already filled is skipped, as happens when the partner room was linked
                // first.
                if (procedural_room.room.ConnectedRoomTable != null && procedural_room.room.ConnectedRoomTable.ContainsKey(location)) continue;
                procedural_room.room.AddConnection(procedural_room.connectionTable[location].room, location, true);
                procedural_room.connectionTable[location].room.AddConnection(procedural_room.room, LocationHelper.GetOpposite(location), true);
            }
            newRoomTable.Add(procedural_room.room);
        }
        return newRoomTable;
    }

    /// <summary>
    /// Searches mandatory secret rooms (EvilGoat) and creates it
    /// </summary>
    /// <param name="room_table">Table generated by GenerateRooms()</param>
    /// <returns>Table with secret rooms spawned</returns>
    private List<Room> GenerateSecretRooms(List<Room> room_table)
    {
        var spawnedRooms = new List<Room>();

        foreach(var room in room_table)
        {
            // A secret room goes on a random side without a connection; a room using all four
            // sides gets none.
            if (room.ItSpawnsType(SpawnableType.EVILGOAT))
            {
                // Get possible spawnables
                List<Location> emptyLocations = new List<Location> { Location.TOP, Location.RIGHT, Location.BOTTOM, Location.LEFT };

                foreach(Location location in room.ConnectedRoomTable.Keys)
                {
                    emptyLocations.Remove(location);
                }

                if (emptyLocations.Count == 0) continue;
                
                // Get secret room
                var secretRoom = GetRandomRoom(RoomType.Secret, RoomSize.None);

                // Set a location
                var newLocation = emptyLocations[UnityEngine.Random.Range(0, emptyLocations.Count)];
                room.AddConnection(secretRoom, newLocation, true);
                secretRoom.AddConnection(room,LocationHelper.GetOpposite(newLocation), true);

                spawnedRooms.Add(secretRoom);

                Debug.Log("It has a secret room!");
            }
        }
        // Appended after the loop, since adding to room_table while enumerating it would throw.
        room_table.AddRange(spawnedRooms);
        return room_table;
    }

    /// <summary>
    /// Attempts to grab a random room from any given pool
    /// </summary>
    /// <param name="type">Type of wanted room</param>
    /// <returns></returns>
    private Room GetRandomRoom (RoomType type, RoomSize size) {
        Room room;

        // Pools are tried in roomData order and the first match wins; no match throws.
        foreach (var pool in roomPoolTable) {
            if (pool.TryGetRoom(type, size, out room))
                return room;
        }

        throw new NotImplementedException("No room pool for RoomType " + type + " and RoomSize " + size);
    }

    /// <summary>
    /// Use this for error handling
    /// </summary>
    /// <param name="exception_message">Type of error to display</param>
    private void CheckRoomGrid (string exception_message)
    {
        // Start verification
        for (int i = 0; i < RoomGrid.GetLength(0); i++)
        {
            for (int j = 0; j < RoomGrid.GetLength(1); j++)
            {
                // Each stored room must sit at the cell its gridPosition names; a mismatch throws
                // with both coordinates.
                var currentRoom = RoomGrid[i, j];

                if (currentRoom != null)
                {
                    // Check position
                    if (!(currentRoom.gridPosition.x == i && currentRoom.gridPosition.y == j))
                    {
                        throw new Exception(exception_message + " : [" + i + ", " + j + "] != [" + currentRoom.gridPosition.x + ", " + currentRoom.gridPosition.y + "]");
                    }
                }
            }
        }
    }
}
