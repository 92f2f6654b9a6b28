/*
 * Models one room of a tile-based level: a main tile grid holding walls, paths, buildings and
 * other tiles, a floor grid under it, and lists of spawners, buildings, spawn points and
 * connections to neighbouring rooms. A level builder links rooms with AddConnection, which carves
 * a corridor into the main tile table and records the door tile. Initialize, which needs the
 * tileset, sets up spawners, scatters decorative details, places and clears player spawn points,
 * loads buildings, creates the lock, and clears walkable ground inside each entrance. Generate
 * then builds the scene objects. At play time, tile reads and writes go through GetTileType and
 * SetTileType, which route BUILDING tiles to the building that owns them once buildings are
 * generated. The exit methods raise OnExit with the destination room.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility.Helpers;
using Utility.IO;
using Utility.Memory;

[System.Serializable]
public class Room 
{
	/// <summary>
	/// Handler for OnExit; it receives the room being moved to.
	/// </summary>
	public delegate void OnExitHandler(Room next_room);
	/// <summary>
	/// Raised by ExitRoom, ExitToPreviousRoom and ExitToFirstRoom, and only when at least one
	/// handler is attached.
	/// </summary>
	public event OnExitHandler OnExit;

	#region Structs
	/// <summary>
	/// The neighbour reached through one door tile, and the side of this room that the door sits
	/// on.
	/// </summary>
	public struct Connection
	{
		public Location location;
		public Room room;
	}

	[System.Serializable]
	public struct BuildingData
	{
		public string path;
		public Point position;
		public BuildingType type;

		/// <summary>
		/// Every building created here starts as a Shop; give type another value afterwards for a
		/// storeyed building.
		/// </summary>
		public BuildingData(string path, Point position)
		{ 
			this.path = path;
			this.position = position;
			type = BuildingType.Shop;
		}
	}
	#endregion

	#region Fields
	/// <summary>
	/// Holds the room layout, with walls, paths, doors and BUILDING markers; the connection and
	/// spawn code edits its tile table in place.
	/// </summary>
	[SerializeField]
	private TileGrid						mainGrid;

	/// <summary>
	/// Floor layer under the main grid, with the same width, height and padding.
	/// </summary>
	[SerializeField]
	private TileGrid						floorGrid;

	[SerializeField]
	private Point							defaultPlayerSpawnPoint;

	[SerializeField]
	private List<Point>						playerSpawnPointTable;

	[SerializeField]
	private List<BuildingData>				buildingDataTable;

	[SerializeField]
	public bool						hasShuffledItemsInThisRoom;

	[SerializeField]
	public bool						hasSpawnedChickens;

	/// <summary>
	/// Enemy, detail, fire patch and other spawners; pickup spawners added through AddSpawner go to
	/// PickupSpawnerTable instead.
	/// </summary>
	[SerializeField]
	protected List<ISpawner>				spawnerTable;

	[SerializeField]
	private bool							itLocks						= false;

	[SerializeField]
	private bool							itIsBossRoom				= false;

	[SerializeField]
	private bool							itIsSecretRoom				= false;

	[SerializeField]
	private bool							itIsIntro					= false;

	private TilesetResource					tilesetResource				= null;

	private StoreyedBuilding				currentBuilding;

	/// <summary>
	/// Building-aware tile lookups are on only while this is true; GenerateBuildings sets it.
	/// </summary>
	private bool							buildingsGenerated			= false;

	/// <summary>
	/// Created in Initialize; Lock and Unlock do nothing before that.
	/// </summary>
	private RoomLock						roomLock;
	private RoomState						state						= RoomState.Undiscovered;
	#endregion

	#region Properties
	public TileType[] TileTable													{ get { return mainGrid.TileTable; } }
	public int Width															{ get { return mainGrid.Width; } }
	public int Height															{ get { return mainGrid.Height; } }
	public int Padding															{ get { return mainGrid.Padding; } }
	public bool ItLocks															{ get { return itLocks; } set { itLocks = value; } }
	public bool ItIsBossRoom													{ get { return itIsBossRoom; } set { itIsBossRoom = value; } }
	public bool ItIsSecretRoom													{ get { return itIsSecretRoom; } set { itIsSecretRoom = value; } }
	public bool ItIsIntro														{ get { return itIsIntro; } set { itIsIntro = value; } }
	/// <summary>
	/// False until InitializeBuildings has built a non-empty building table.
	/// </summary>
	public bool ItHasBuilding													{ get { return buildingTable != null && buildingTable.Count > 0; } }
	/// <summary>
	/// Reads the main grid's chest count; a room with such a chest gets no extra BLOCKED tiles
	/// around its entrances.
	/// </summary>
	public bool ItHasIndestructibleChest										{ get { return mainGrid.IndestructibleItemChest > 0; } }
	public bool ItIsStartRoom													{ get; set; }
	public string Path															{ get; set; }
	public List<Point> PlayerSpawnPointTable									{ get { return playerSpawnPointTable; } }
	public List<Point> SpawnPoints												{ get; private set; }
	public List<Point> SafeZones												{ get; private set; }
	public Dictionary<Location, Room> ConnectedRoomTable						{ get; set; }
	public List<BuildingData> BuildingDataTable									{ get { return buildingDataTable; } } 
	public List<IBuilding> buildingTable										{ get; private set; }
	public Dictionary<Point, Room.Connection> ConnectionTable					{ get; set; }
	/// <summary>
	/// Null dereference before Initialize has stored the tileset resource.
	/// </summary>
	public Tileset Tileset														{ get { return tilesetResource.Prefab; } }
	public List<ISpawner> SpawnerTable											{ get { return spawnerTable; } }
	public List<PickupSpawner> PickupSpawnerTable								{ get; private set; }
	public RoomSize RoomSize													{ get; set; }

	/// <summary>
	/// Grid points map to world space as x to x and y to z, on the ground plane y = 0.
	/// </summary>
	public Vector3 PlayerSpawnPosition
	{
		get
		{   
			Room previous_room = LevelManager.Instance.PreviousRoom;

			// && binds tighter than ||, so the first spawn point is used for a boss room that
			// still has enemies, for a room with no previous room, or for a room without
			// connections. Otherwise the player starts at the door that leads back to the previous
			// room.
			if ( ItIsBossRoom && EnemyCount > 0 || previous_room == null || ConnectionTable == null)
			{
				if (playerSpawnPointTable != null && 0 < playerSpawnPointTable.Count)
				{
					return new Vector3(playerSpawnPointTable[0].x, 0.0f, (float)playerSpawnPointTable[0].y);
				}
			}				
			else
			{
				foreach(KeyValuePair<Point, Connection> pair in ConnectionTable)
				{
					if (pair.Value.room == previous_room)
					{
						Point tile = pair.Key;
						Connection connection = pair.Value;

						return GetConnectionSpawnPosition(tile, connection.location);
					}
				}					
			}

			// Reached when the spawn point list is empty or no door leads to the previous room.
			return new Vector3(defaultPlayerSpawnPoint.x, 0.0f, (float)defaultPlayerSpawnPoint.y);
		}
	}

	public RoomState State
	{
		get{ return state; }
		// From Undiscovered any value is taken; from Discovered any value except Undiscovered is
		// taken; in every other state all writes are ignored. For example, Discovered then
		// Undiscovered leaves the state at Discovered.
		set
		{
			switch(state)
			{
				case RoomState.Undiscovered:
				state = value;
				break;

				case RoomState.Discovered:
				if (value != RoomState.Undiscovered)
				{
					state = value;
				}
				break;
			}
		}
	}

	public TileGrid MainGrid
	{
		get{ return mainGrid; }
	}

	public TileGrid FloorGrid
	{
		get{ return floorGrid; }
	}

	public RoomType Type { get; set; }
	public Point GridPosition { get; set; }
	public string name { get; set; }
	public int EnemyCount { get; set; }
	#endregion
	
	#region Constructors
	public Room()
	{}

	/// <summary>
	/// Every floor tile starts as FLOOR_TILE_1. The default spawn point is the BOTTOM connection
	/// point, and the Dictionary indexer throws KeyNotFoundException when that key is absent.
	/// </summary>
	public Room(TileType[] tile_table, int width, int height, int padding, Dictionary<Location, Point> connection_point_table)
	{
		mainGrid					= new TileGrid(tile_table, width, height, padding);
		floorGrid					= new TileGrid(ArrayHelper.InitializeArray<TileType>(tile_table.Length, TileType.FLOOR_TILE_1), width, height, padding);
		defaultPlayerSpawnPoint		= connection_point_table[Location.BOTTOM];
	}

	/// <summary>
	/// The tile arrays are cloned, so later carving does not change old_room, but the spawn point,
	/// building data and spawner lists are the same list objects that old_room holds.
	/// </summary>
	public Room(RoomSetPiece.OldRoom old_room)
	{
		mainGrid					= new TileGrid((TileType[])old_room.tileTable.Clone(), old_room.width, old_room.height, old_room.padding);
		if (old_room.floorTiles == null)
		{
			floorGrid = new TileGrid(ArrayHelper.InitializeArray<TileType>(old_room.tileTable.Length, TileType.FLOOR_TILE_1), old_room.width, old_room.height, old_room.padding);
		}
		else
		{
			floorGrid				= new TileGrid((TileType[])old_room.floorTiles.Clone(), old_room.width, old_room.height, old_room.padding);
		}
		defaultPlayerSpawnPoint		= old_room.defaultPlayerSpawnPoint;
		playerSpawnPointTable		= old_room.playerSpawnPointTable;
		buildingDataTable			= old_room.buildingDataTable; 
		spawnerTable				= old_room.spawnerTable;
		itLocks						= old_room.itLocks;
		itIsBossRoom				= old_room.itIsBossRoom;
		itIsSecretRoom				= old_room.itIsSecretRoom;
	}

	/// <summary>
	/// Order matters: spawners, details and spawn points change the main tile table before the
	/// grids are initialized with the tileset, and entrance clearing runs last so that it sees the
	/// final tiles and building layout.
	/// </summary>
	public void Initialize(TilesetResource tileset_resource)
	{
		tilesetResource		= tileset_resource;

		// Spawner setup, detail scattering and spawn point carving run only at runtime; in edit
		// mode the room keeps its authored tiles.
		if (LevelManager.Instance.IsRuntime)
		{
			InitializeSpawners();
			InitializeDetails(mainGrid.TileTable, tileset_resource.Prefab, mainGrid.Width, mainGrid.Height);
			GeneratePlayerSpawnPoint(mainGrid);
		}

		floorGrid.Initialize(tileset_resource); 
		mainGrid.Initialize(tileset_resource);

		InitializeBuildings();

		roomLock						= new RoomLock();
		roomLock.Initialize(this);

		hasShuffledItemsInThisRoom		= false;
		hasSpawnedChickens				= false;

		// Battle games always lock rooms; otherwise the authored flag stays.
		itLocks							|= LevelManager.Instance.GameType == GameType.Battle;
	
		// Each case passes the inward direction of its door: a TOP door is on the highest row, so
		// inward is y - 1, and a LEFT door is in column 0, so inward is x + 1.
		if(ConnectionTable != null)
		{
			foreach(KeyValuePair<Point, Connection> entry in ConnectionTable)
			{
				switch(entry.Value.location)
				{
					case Location.TOP:
					{
						ClearRoomEntryArea(entry.Key, new Point(0, -1));
					}
					break;

					case Location.RIGHT:
					{
						ClearRoomEntryArea(entry.Key, new Point(-1, 0));
					}
					break;

					case Location.BOTTOM:
					{
						ClearRoomEntryArea(entry.Key, new Point(0, 1));
					}
					break;

					case Location.LEFT:
					{
						ClearRoomEntryArea(entry.Key, new Point(1, 0));
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Throws if spawnerTable was never created, that is, no spawners were authored and no runtime
	/// Initialize ran.
	/// </summary>
	public void Dispose()
	{
		mainGrid.Dispose();
		floorGrid.Dispose();

		foreach (ISpawner spawner in spawnerTable)
		{
			spawner.Dispose();
		}
	}
	#endregion

	#region Initialization
	/// <summary>
	/// Initializes the buildings.
	/// </summary>
	private void	InitializeBuildings()
	{
		buildingTable = new List<IBuilding>();

		if (buildingDataTable != null)
		{
			foreach(BuildingData data in buildingDataTable)
			{
				IBuilding building;

				// A data entry with a type other than Storeyed or Shop throws
				// NotImplementedException, which stops Initialize part way through.
				switch(data.type)
				{
					case BuildingType.Storeyed:
					{
						building = BuildingFactory.Instance.Load(data.path);
					}
					break;
					case BuildingType.Shop:
					{
						building = new Shop();
					}
					break;
					default:
					{						
						throw new System.NotImplementedException();						
					}
					
				}

				building.Initialize(this, data);
				buildingTable.Add(building);
			}
		}
	}

	/// <summary>
	/// Initializes the spawners.
	/// </summary>
	private void	InitializeSpawners()
	{
		EnemyCount = 0;

		if (spawnerTable != null)
		{
			foreach(ISpawner spawner in spawnerTable)
			{
				spawner.Initialize(this);
				
				if (spawner.ItIsEnemySpawner)
				{
					++EnemyCount;
				}
			}
		}

		// PickupSpawnerTable is created only here, so pickup spawners can be added only after a
		// runtime Initialize.
		PickupSpawnerTable = new List<PickupSpawner>(8);
	}

	private void	InitializeDetails(TileType[] tile_table, Tileset tileset, int width, int height)
	{
		if (spawnerTable == null)
		{
			spawnerTable = new List<ISpawner>();
		}

		for(int y = 0; y < height; ++y)
		{
			int row_index = y * width;

			for(int x = 0; x < width; ++x)
			{
				int table_index = row_index + x;
				TileType tile = tile_table[table_index];

				if (tile == TileType.FLOOR || tile == TileType.DESTRUCTIBLE)
				{
					// Random.Range(0, 100) returns an integer from 0 to 99, so each FLOOR or
					// DESTRUCTIBLE tile gets a detail with a chance of 33 in 100.
					if (UnityEngine.Random.Range(0, 100) < 33)
					{
						GameObject temp = tileset.GetTilePrefab(TileType.FLOOR_RANDOM_DETAIL, floorGrid, x, y);
						TileBehaviour floor_behaviour = temp == null ? null : temp.GetComponent<TileBehaviour>();
						// A detail spawner is added only when the tileset returns a prefab that
						// carries a TileBehaviour.
						if (floor_behaviour != null)
						{
							SpawnSingle spawner = new SpawnSingle(SpawnableType.DETAIL, new Point(x, y));
							spawner.Initialize(this, floor_behaviour);
							spawnerTable.Add(spawner);
						}
					}

				}
			}
		}
	}
	#endregion

	#region Lifecycle Methods
	public void Generate()
	{
		if (LevelManager.Instance.IsRuntime)
		{
			ItIsSecretRoom = false;
		}

		// Building lookups are switched off while the grids generate, so tile queries and writes
		// made through this room during that time use the main grid directly; the saved flag is
		// restored afterwards.
		bool generate_state = buildingsGenerated;	
		buildingsGenerated = false;

		if (floorGrid.TileParent == null)
		{
			floorGrid.TileParent			= new GameObject().transform;		
			floorGrid.TileParent.position	= Vector3.zero;
			floorGrid.TileParent.name		= "Floor";
		}

		floorGrid.Generate();

		if (mainGrid.TileParent == null)
		{
			mainGrid.TileParent			= new GameObject().transform;		
			mainGrid.TileParent.position	= Vector3.zero;
			mainGrid.TileParent.name		= "Main";
		}
		
		mainGrid.Generate();
		
		buildingsGenerated = generate_state;

		// The room locks when it has enemies or is a boss room; the second flag is set only for a
		// boss room that still has enemies.
		roomLock.Generate(this, EnemyCount > 0 || itIsBossRoom, ItIsBossRoom && EnemyCount > 0);

		SetPieceTileset set_piece_tileset = Tileset as SetPieceTileset;

		if (set_piece_tileset != null)
		{
			set_piece_tileset.InstantiateSetPiece();
		}
	}

	public void ClearGeneration(bool destroy)
	{
		mainGrid.ClearGeneration(destroy);
		floorGrid.ClearGeneration(destroy);
	}
	#endregion

	#region Accessors
	/// <summary>
	/// A BUILDING tile resolves to the building the player is inside, or else to the first building
	/// that contains the point. Pass it_checks_buildings = false to get the raw main-grid value.
	/// </summary>
	public TileType GetTileType(int x, int y, bool it_checks_buildings=true)
	{
		TileType tile = mainGrid.GetTileType(x, y);
		if (buildingsGenerated && it_checks_buildings && tile == TileType.BUILDING)
		{
			if (currentBuilding != null)
			{
				return currentBuilding.GetTileType(x, y);
			}
			else
			{
				foreach(IBuilding building in buildingTable)
				{
					if (building.ContainsTile(x, y))
					{
						return building.GetTileType(x, y);
					}
				}
			}
		}		

		return tile;
	}

	public TileType GetTileType(Point tile, bool it_checks_buildings=true)
	{
		return GetTileType(tile.x, tile.y, it_checks_buildings);
	}

	public TileType[,] GetTileNeighborhood(int x, int y, int depth=1)
	{
		return mainGrid.GetTileNeighborhood(x, y, depth);
	}

	/// <summary>
	/// Returns (2·depth+1)² points centred on tile, with no bounds check; depth 1 gives 9 points
	/// from (x-1,y-1) to (x+1,y+1).
	/// </summary>
	public List<Point> GetPointNeighborhood(Point tile, int depth = 1)
	{
		List<Point> point_neighborhood = new List<Point>();

		for(int x = -depth; x <= depth; ++x)
		{
			for(int y = -depth; y <= depth; ++y)
			{
				point_neighborhood.Add(new Point(tile.x + x, tile.y + y));
			}
		}
		
		return point_neighborhood;
	}

	/// <summary>
	/// Once buildings are generated, a write to a BUILDING tile goes to the building and the main
	/// grid keeps its BUILDING marker.
	/// </summary>
	public void SetTileType(int x, int y, TileType tile_type)
	{
		TileType tile;
	
		if (buildingsGenerated)
		{			
			tile = mainGrid.GetTileType(x, y);
			if (tile == TileType.BUILDING)
			{
				if (currentBuilding != null)
				{
					currentBuilding.SetTileType(x, y, tile_type);
				}
				else
				{
					foreach(StoreyedBuilding building in buildingTable)
					{
						if (building.ContainsTile(x, y))
						{
							building.SetTileType(x, y, tile_type);
						}
					}
				}
				return;
			}
		}

		mainGrid.SetTileType(x, y, tile_type);
	}

	public void SetTileType(Point tile, TileType tile_type)
	{
		SetTileType(tile.x, tile.y, tile_type);
	}

	public void OverrideTileType(Point tile, TileType tile_type)
	{
		mainGrid.OverrideTileType(tile.x, tile.y, tile_type);
	}

	public void RemoveOverrideTileType(Point tile)
	{
		mainGrid.RemoveOverrideTileType(tile.x, tile.y);
	}

	/// <summary>
	/// Null when x,y is outside the grid or no tile spawner exists at that cell.
	/// </summary>
	public GameObject GetTileInstance(int x, int y)
	{
		int index;
		if (mainGrid.IsValidIndex(x, y, out index))
		{
			TileSpawner spawner = mainGrid.TileSpawnerTable[index];
			if(spawner != null)
			{
				return spawner.Instance;
			}
		}

		return null;
	}

	/// <summary>
	/// A tile counts as safe when it shares a row or column with any safe zone point, or lies
	/// closer than safe_zone_radius to one. Example: safe zone (5,5) and tile (6,7): no shared
	/// axis, distance √5 ≈ 2.24 &lt; 3, so it returns true.
	/// </summary>
	public bool IsInSafeZone(Point tile, float safe_zone_radius = 3f)
	{
		if (SafeZones == null)
		{
			return false;
		}

		foreach(Point safe_zone in SafeZones)
		{
			if (tile.x == safe_zone.x || tile.y == safe_zone.y || Vector2.Distance(new Vector2(tile.x, tile.y), new Vector2(safe_zone.x, safe_zone.y)) < safe_zone_radius)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the new count, not the index; the first point added returns 1.
	/// </summary>
	public int AddPlayerSpawnPoint(int x, int y)
	{
		if (playerSpawnPointTable == null)
		{
			playerSpawnPointTable = new List<Point>();
		}

		playerSpawnPointTable.Add(new Point(x, y));
		return playerSpawnPointTable.Count;
	}

	public void AddSpawnPoint(int x, int y)
	{
		if (SpawnPoints == null)
		{
			SpawnPoints = new List<Point>();
		}

		SpawnPoints.Add(new Point(x, y));
	}

	#region Spawner
	public void AddSpawner(ISpawner spawner)
	{
		if (spawnerTable == null)
		{
			spawnerTable = new List<ISpawner>();
		}

		if (!TryAddPickupSpawner(spawner))
		{
			spawnerTable.Add(spawner);
		}
	}

	/// <summary>
	/// Replaces a detail on the same tile: the first single spawner there is removed and its
	/// instance destroyed, but only if it is also a DETAIL. Passing any other spawnable type
	/// throws.
	/// </summary>
	public void AddDetailSpawner(SpawnSingle spawner)
	{
		if (spawner.Type == SpawnableType.DETAIL)
		{
			SpawnSingle previous_spawner;
			int index;
			if (spawnerTable != null && TryGetSpawner(spawner.Tile, out previous_spawner, out index) && previous_spawner.Type == SpawnableType.DETAIL)
			{
				if(previous_spawner.Instance != null)
				{
					UnityEngine.Object.Destroy(previous_spawner.Instance.gameObject);
				}
				spawnerTable.RemoveAt(index);
			}

			spawnerTable.Add(spawner);
		}
		else
		{
			throw new System.NotSupportedException();
		}
	}

	private bool TryAddPickupSpawner(ISpawner spawner)
	{
		PickupSpawner pickup_spawner = spawner as PickupSpawner;
		if (pickup_spawner == null)
		{
			return false;
		}

		PickupSpawnerTable.Add(pickup_spawner);
		return true;
	}

	/// <summary>
	/// EnemyCount never drops below zero; an extra removal only logs a message.
	/// </summary>
	public void RemoveSpawner(ISpawner spawner)
	{
		if (spawner.ItIsEnemySpawner)
		{
			if (0 < EnemyCount)
			{
				--EnemyCount;
			}
			else
			{
				Debug.Log("Removing enemy spawner, but there should be no more enemies in the room!");
			}
		}

		if (!TryRemovePickupSpawner(spawner))
		{
			spawnerTable.Remove(spawner);
		} 
	}

	/// <summary>
	/// Removes the first single spawner on the tile, whatever its type, and leaves EnemyCount
	/// unchanged.
	/// </summary>
	public bool RemoveSpawner(Point tile)
	{
		SpawnSingle spawner;
		int index;
		if (spawnerTable != null && TryGetSpawner(tile, out spawner, out index))
		{
			spawnerTable.RemoveAt(index);
			return true;
		}

		return false;
	}

	private bool TryRemovePickupSpawner(ISpawner spawner)
	{
		PickupSpawner pickup_spawner = spawner as PickupSpawner;
		if (PickupSpawnerTable != null && PickupSpawnerTable.Remove(pickup_spawner))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Only SpawnSingle spawners are checked; other spawner kinds never match.
	/// </summary>
	public bool ItSpawnsType(SpawnableType spawnable_type)
	{
		if (spawnerTable == null)
		{
			return false;
		}

		foreach(ISpawner spawner in spawnerTable)
		{
			SpawnSingle single_spawner = spawner as SpawnSingle;
			if (single_spawner == null)
			{
				continue;
			}

			if (single_spawner.Type == spawnable_type)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Needs a non-null spawnerTable. On a miss, index is 0 and has no meaning, so callers must
	/// check the return value.
	/// </summary>
	private bool TryGetSpawner(Point tile, out SpawnSingle spawner, out int index)
	{
		for (int i = 0; i < spawnerTable.Count; ++i)
		{
			SpawnSingle spawner_candidate = spawnerTable[i] as SpawnSingle;
			if (spawner_candidate != null && spawner_candidate.Tile == tile)
			{
				spawner = spawner_candidate;
				index = i;
				return true;
			}
		}

		spawner = null;
		index = 0;
		return false;
	}

	/// <summary>
	/// Spawns the main table first, then the pickup spawners, passing null as the second argument
	/// to every spawner.
	/// </summary>
	public void Spawn()
	{
		if (spawnerTable != null)
		{
			foreach(ISpawner spawner in spawnerTable)
			{
				spawner.Spawn(this, null);
			}
		}

		if(PickupSpawnerTable != null)
		{
			foreach(PickupSpawner spawner in PickupSpawnerTable)
			{
				spawner.Spawn(this, null);
			}
		}
	}
	#endregion

	#region Building
	public void AddBuildingData(string path, Point position)
	{
		if (buildingDataTable == null)
		{
			buildingDataTable = new List<BuildingData>();
		}

		// Stored relative, so the path can later be handed to BuildingFactory.Load.
		path = PathHelper.GetRelativePath(path);

		buildingDataTable.Add(new BuildingData(path, position)); 
	}

	/// <summary>
	/// Sets buildingsGenerated even when there are no buildings, which turns on building-aware tile
	/// lookups.
	/// </summary>
	public void GenerateBuildings()
	{		
		if (buildingTable != null)
		{
			foreach(IBuilding building in buildingTable)
			{
				building.Generate(this, Tileset);
			}
		}

		buildingsGenerated = true;
	}

	public void UpdateBuildings(Player player)
	{
		if (buildingTable != null)
		{
			foreach(IBuilding building in buildingTable)
			{
				building.Update(player);
			}
		}
	}

	/// <summary>
	/// While currentBuilding is set, every BUILDING-tile lookup and write goes to it instead of
	/// searching the building table.
	/// </summary>
	void OnEnterBuilding(StoreyedBuilding building)
	{
		currentBuilding = building;
	}

	void OnExitBuilding(StoreyedBuilding building)
	{
		currentBuilding = null;
	}
	#endregion
	#endregion

	#region Connection
	public bool HasLocationAvailable(Location location)
	{
		return ConnectedRoomTable == null || !ConnectedRoomTable.ContainsKey(location);
	}

	/// <summary>
	/// Returns false when the side is already taken or is not one of the four sides. With
	/// generate_connection_path false, only the neighbour is recorded and no tiles, door or safe
	/// zone are added. The width local is the last column index, Width - 1.
	/// </summary>
	public bool AddConnection(Room room, Location location, bool generate_connection_path = true)
	{
		if (ConnectionTable == null || !ConnectedRoomTable.ContainsKey(location))
		{
			int start_index;
			int end_index;
			int start_index_increment		= 0;
			int width						= Width - 1;
			start_index						= TileTable.Length - Width;
			end_index						= TileTable.Length - 1;


			int path_index;
			bool it_connects_to_boss_room = room != null && room.ItIsBossRoom;
			if (generate_connection_path)
			{
				Point tile;

				switch(location)
				{
					// In a 10×10 table, LEFT scans column 0 (indexes 0,10,…,80) and moves one
					// column right if it finds nothing open. A candidate at 41 steps left to 40,
					// and since 40 % 10 is 0 the door lands there at (0,4), with walls at 30 and
					// 50.
					case Location.LEFT:
					{
						path_index			= GetConnectionTileIndex(TileTable, start_index_increment, start_index, Width, 1);
						tile				= CreateHorizontalConnectionPath(path_index, -1, it_connects_to_boss_room);
					}
					break;

					// RIGHT scans column Width-1 and moves left on a miss. A candidate at 48
					// becomes PATH at 49, the loop stops at 50, steps back, and 49 is overwritten
					// as the door at (9,4).
					case Location.RIGHT:
					{
						path_index			= GetConnectionTileIndex(TileTable, width, end_index, Width, -1);
						tile				= CreateHorizontalConnectionPath(path_index, 1, it_connects_to_boss_room);
					}
					break;

					// TOP scans the highest row, indexes 90 to 98 in a 10×10 table, and moves down
					// a row on a miss; the path is then carved upward by +Width.
					case Location.TOP:
					{
						path_index			= GetConnectionTileIndex(TileTable, start_index, end_index, 1, -Width);
						tile				= CreateVerticalConnectionPath(path_index, Width, it_connects_to_boss_room);
					}
					break;

					// BOTTOM scans row 0, indexes 0 to 8, and moves up a row on a miss; the path
					// is carved downward by -Width.
					case Location.BOTTOM:
					{
						path_index			= GetConnectionTileIndex(TileTable, start_index_increment, width, 1, Width);
						tile				= CreateVerticalConnectionPath(path_index, -Width, it_connects_to_boss_room);
					}
					break;

					default:
					{
						return false;
					}
				}

				if (ConnectionTable == null)
				{
					ConnectionTable = new Dictionary<Point, Connection>();
				}

				Connection connection;
				connection.location = location;
				connection.room = room;
				// Keyed by the door tile, which is what GetConnectedRoom, TryGetEntryPoint and the
				// spawn position code look up.
				ConnectionTable.Add(tile, connection);

				if (SafeZones == null)
				{
					SafeZones = new List<Point>();
				}

				// The safe zone is the open tile the path started from, not the door tile.
				SafeZones.Add(new Point(path_index % Width, path_index / Width));
			}

			if (ConnectedRoomTable == null)
			{
				ConnectedRoomTable = new Dictionary<Location, Room>();
			}
			ConnectedRoomTable.Add(location, room);			
				
			return true;
		}

		return false;
	}

	/// <summary>
	/// Throws KeyNotFoundException for a tile that is not a door.
	/// </summary>
	public Room GetConnectedRoom(Point tile)
	{		
		return ConnectionTable[tile].room;
	}

	/// <summary>
	/// Scans one line of tiles from start_index up to but excluding end_index, stepping by
	/// increment, and keeps every index that is not WALL, NONE or BLOCKED. If none is found, it
	/// shifts the whole line by empty_increment and retries while both ends stay inside the table.
	/// It returns the middle candidate, so candidates 3,4,5,6 give 5. If the scan runs out, the
	/// list is empty and the final indexer throws.
	/// </summary>
	private int GetConnectionTileIndex(TileType[] tile_table, int start_index, int end_index, int increment, int empty_increment)
	{
		List<int> possible_blocked_indexes = new List<int>();

		while (possible_blocked_indexes.Count == 0 && (IsValidIndex(start_index) && IsValidIndex(end_index)))
		{
			for (int i = start_index; i < end_index; i += increment)
			{
				TileType tile = tile_table[i];

				switch(tile)
				{
					case TileType.WALL:
					case TileType.NONE:
					case TileType.BLOCKED:
					{
						continue;
					}
				}
				possible_blocked_indexes.Add(i);
			}

			start_index += empty_increment;
			end_index += empty_increment;
		}
		
		return possible_blocked_indexes[possible_blocked_indexes.Count / 2];	
	}

	/// <summary>
	/// Finds the door whose neighbour is the previous room. With no previous room, only a door
	/// recorded with a null room matches.
	/// </summary>
	public bool TryGetEntryPoint(out Point entry_point)
	{
		Room previous_room = LevelManager.Instance.PreviousRoom;
		if (ConnectionTable != null)
		{
			foreach(KeyValuePair<Point, Connection> entry in ConnectionTable)
			{
				if (entry.Value.room == previous_room)
				{
					entry_point = entry.Key;
					return true;
				}
			}
		}

		entry_point = new Point();
		return false;
	}

	public bool IsValidIndex(int index)
	{
		return -1 < index && index < TileTable.Length;
	}

	/// <summary>
	/// Steps from the chosen open tile toward the edge. Each step writes a PATH between WALL tiles
	/// on its left and right until the index is no longer strictly between the first and last rows,
	/// then writes ROOM_CONNECTION there. For a boss neighbour, the first step becomes DOOR_CLOSED
	/// instead.
	/// </summary>
	private Point	CreateVerticalConnectionPath(int path_index, int index_increment, bool it_connects_to_boss_room)
	{		
		int width					= Width;
		TileType[] tile_table		= TileTable;
		path_index					+= index_increment;

		if (it_connects_to_boss_room)
		{
			tile_table[path_index - 1]	= TileType.WALL;
			tile_table[path_index]		= TileType.DOOR_CLOSED;
			tile_table[path_index + 1]	= TileType.WALL;
			path_index					+= index_increment;
		}		

		while(path_index > width && path_index < tile_table.Length - width)
		{		
			tile_table[path_index - 1]	= TileType.WALL;
			tile_table[path_index]		= TileType.PATH;
			tile_table[path_index + 1]	= TileType.WALL;
			path_index					+= index_increment;
		}	

		tile_table[path_index - 1]		= TileType.WALL;
		tile_table[path_index]			= TileType.ROOM_CONNECTION;
		tile_table[path_index + 1]		= TileType.WALL;		

		return new Point(path_index % width, path_index / width);
	}

	/// <summary>
	/// Like the vertical case, but the walls go above and below, and the walk stops at the first
	/// index that is a multiple of width. Moving right, that index is the next row's column 0, so
	/// it steps back one to end in the last column.
	/// </summary>
	private Point	CreateHorizontalConnectionPath(int path_index, int path_index_increment, bool it_connects_to_boss_room)
	{
		int width					= Width;
		TileType[] tile_table		= TileTable;
		path_index					+= path_index_increment;

		if (it_connects_to_boss_room)
		{
			tile_table[path_index - width]	= TileType.WALL;
			tile_table[path_index]			= TileType.DOOR_CLOSED;
			tile_table[path_index + width]	= TileType.WALL;
			path_index						+= path_index_increment;
		}

		while(path_index % width != 0)
		{			
			tile_table[path_index - width]	= TileType.WALL;
			tile_table[path_index]			= TileType.PATH;
			tile_table[path_index + width]	= TileType.WALL;
			path_index						+= path_index_increment;
		}

		if (0 < path_index_increment)
		{
			path_index -= path_index_increment;
		}

		tile_table[path_index - width]	= TileType.WALL;
		tile_table[path_index]			= TileType.ROOM_CONNECTION;
		tile_table[path_index + width]	= TileType.WALL;

		return new Point(path_index % width, path_index / width);
	}

	/// <summary>
	/// Without authored points, it picks the middle open tile of the first playable row. Example:
	/// width 12 and padding 1 give start 13 and end 22, so columns 1 to 9 are scanned, moving up
	/// one row at a time on a miss. Existing points only get their surroundings cleared.
	/// </summary>
	private void GeneratePlayerSpawnPoint(TileGrid tile_grid)
	{
		int width				= tile_grid.Width;

		int padding				= tile_grid.Padding;
		
		if (PlayerSpawnPointTable == null)
		{
			playerSpawnPointTable = new List<Point>();
		}

		if (0 == PlayerSpawnPointTable.Count)
		{
			int playable_width		= width - padding * 2 - 1;
			int start_index			= padding * width + padding;
			int end_index			= start_index + playable_width;		

			int spawn_index			= GetConnectionTileIndex(tile_grid.TileTable, start_index, end_index, 1, width);

			ClearSpawnArea(tile_grid, spawn_index);

			PlayerSpawnPointTable.Add(new Point(spawn_index % width, spawn_index / width));
		}
		else
		{
			foreach(Point point in PlayerSpawnPointTable)
			{
				ClearSpawnArea(tile_grid, point.y * width + point.x);
			}

		}
	}

	private void ClearSpawnArea(TileGrid tile_grid, int index)
	{
		ClearSpawnArea(tile_grid, index % tile_grid.Width, index / tile_grid.Width);
	}

	/// <summary>
	/// Clears a plus shape: the tile and its four edge neighbours.
	/// </summary>
	private void ClearSpawnArea(TileGrid tile_grid, int x, int y)
	{		
		ClearSpawnTile(tile_grid, x, y);
		ClearSpawnTile(tile_grid, x, y - 1);
		ClearSpawnTile(tile_grid, x - 1, y);
		ClearSpawnTile(tile_grid, x + 1, y);
		ClearSpawnTile(tile_grid, x, y + 1);
	}

	/// <summary>
	/// Only DESTRUCTIBLE tiles become FLOOR; walls and other tiles stay.
	/// </summary>
	private void ClearSpawnTile(TileGrid tile_grid, int x, int y)
	{
		if(tile_grid.GetTileType(x, y) == TileType.DESTRUCTIBLE)
		{
			tile_grid.SetTileType(x, y, TileType.FLOOR);
		}
	}

	/// <summary>
	/// Walks inward from the door along PATH and ROOM_CONNECTION tiles and returns the first tile
	/// of any other type. When no resurrection item is held and a camera exists, it stops early at
	/// the first path tile the camera can see.
	/// </summary>
	private Vector3 GetConnectionSpawnPosition(Point connection_tile, Location connection_location)
	{	
		CameraTracking camera					=  LevelManager.Instance.Camera;

		TileType tile							= GetTileType(connection_tile);			
		Point connection_dir;
		switch(connection_location)
		{
			case Location.TOP:
			{
				connection_dir = new Point(0, -1);
			}
			break;

			case Location.RIGHT:
			{
				connection_dir = new Point(-1, 0);
			}
			break;

			case Location.BOTTOM:
			{
				connection_dir = new Point(0, 1);
			}
			break;

			case Location.LEFT:
			{
				connection_dir = new Point(1, 0);
			}
			break;

			default:
			{
				throw new System.NotSupportedException();
			}
		}
		
		bool can_check_camera					= AdventureData.Instance.RessurectionItem == null && camera != null;

		while(tile == TileType.ROOM_CONNECTION || tile == TileType.PATH)
		{
			if(can_check_camera && camera.IsTileInView(connection_tile))
			{
				break;
			}
			connection_tile = connection_tile + connection_dir;
			tile = GetTileType(connection_tile);
		}

		return new Vector3(connection_tile.x, 0.0f, connection_tile.y);	
	}

	/// <summary>
	/// Walks inward past the corridor to the first room tile, clears it, and opens a second tile
	/// either straight ahead or, when the tile ahead is NONE, INDESTRUCTIBLE or BUILDING (read
	/// without building lookup), to a random side and then inward. Nearby tiles are turned to
	/// BLOCKED to frame the opening. Boss and intro rooms are left alone.
	/// </summary>
	private void ClearRoomEntryArea(Point entry_tile, Point increment)
	{
		bool ready_to_exit						= true;

		// Since boss and intro rooms return just below, only secret rooms and rooms with an
		// indestructible chest skip the blocking here.
		bool it_needs_to_block_tiles				= !ItIsBossRoom && !ItIsIntro && !ItIsSecretRoom && !ItHasIndestructibleChest;
		
		if (ItIsIntro || ItIsBossRoom)
		{
			return;
		}

		while(ready_to_exit)
		{
			switch (GetTileType(entry_tile.x, entry_tile.y))
			{
				case TileType.ROOM_CONNECTION:
				case TileType.PATH:
				{
					entry_tile += increment;
				}
				break;							

				default:
				{
					ready_to_exit							= false;
				}
				break;
			}
		}

		TryClearTile(entry_tile);
		Point side;
		
		if (increment.x == 0)
		{
			side = new Point(1, 0);
		}
		else
		{
			side = new Point(0, 1);
		}

		side = UnityEngine.Random.Range(0, 2) == 0 ? side : side * -1;

		switch(GetTileType(entry_tile + increment, false))
		{
			case TileType.NONE:			
			case TileType.INDESTRUCTIBLE:
			case TileType.BUILDING:
			{					
				// The detour needs both the side tile and the tile inward of it to be clearable;
				// otherwise the side tile is blocked and the mirror side is tried.
				if (TryClearTile(entry_tile + side) && TryClearTile(entry_tile + side + increment) && it_needs_to_block_tiles)
				{
					TryBlockTile(entry_tile - side);
					TryBlockTile(entry_tile + side * 2);
					TryBlockTile(entry_tile + side + increment * 2);
				}
				else
				{
					if (it_needs_to_block_tiles)
					{
						TryBlockTile(entry_tile + side);
					}

					side *= -1;

					if (TryClearTile(entry_tile + side) && TryClearTile(entry_tile + side + increment) && it_needs_to_block_tiles)
					{								
						TryBlockTile(entry_tile + side * 2);
						TryBlockTile(entry_tile + side + increment * 2);
					}				
				}
			}
			break;

			default:
			{					
				TryClearTile(entry_tile + increment);
				if (it_needs_to_block_tiles)
				{
					TryBlockTile(entry_tile + increment * 2);
				}
				
				if (TryClearTile(entry_tile + side))
				{
					if (it_needs_to_block_tiles)
					{
						TryBlockTile(entry_tile - side);
						TryBlockTile(entry_tile + side * 2);
					}
					
					// Half of the time the opposite side is opened as well.
					if (Random.Range(0, 2) == 1)
					{
						side *= -1;

						if (TryClearTile(entry_tile + side) && it_needs_to_block_tiles)
						{
							TryBlockTile(entry_tile + side * 2);
						}
					}
				}
				else
				{
					side *= -1;
					if (TryClearTile(entry_tile + side) && it_needs_to_block_tiles)
					{
						TryBlockTile(entry_tile + side * 2);
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Returns true when the tile is walkable afterwards: DESTRUCTIBLE becomes FLOOR, FLOOR stays.
	/// Any fire patch on the tile is removed first.
	/// </summary>
	public bool TryClearTile(Point tile)
	{
		RemoveFirePatch(tile);
		switch(GetTileType(tile))
		{
			case TileType.DESTRUCTIBLE:
			{
				SetTileType(tile.x, tile.y, TileType.FLOOR);
			}
			break;

			case TileType.FLOOR:			
			{
				break;
			}

			default:
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Returns true when the tile is FLOOR, which is turned to BLOCKED, or DESTRUCTIBLE, which is
	/// left as is; false for everything else.
	/// </summary>
	public bool TryBlockTile(Point tile)
	{
		RemoveFirePatch(tile);
		switch(GetTileType(tile))
		{
			case TileType.FLOOR:
			{
				SetTileType(tile.x, tile.y, TileType.BLOCKED);
			}
			break;

			case TileType.DESTRUCTIBLE:
			{
				break;
			}

			default:
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Removes every fire patch single spawner on the tile; --i keeps the loop from skipping the
	/// entry that slides into the removed slot.
	/// </summary>
	private void RemoveFirePatch(Point tile)
	{
		if (spawnerTable != null)
		{
			for (int i = 0; i < spawnerTable.Count; ++i)
			{
				SpawnSingle spawner = spawnerTable[i] as SpawnSingle;
				if (spawner == null)
				{
					continue;
				}
				if (spawner.Type == SpawnableType.FIREPATCH && spawner.Tile == tile)
				{
					Debug.LogWarning("Removing firepatch from safe zone");
					spawnerTable.RemoveAt(i);
					SetTileType(tile.x, tile.y, TileType.FLOOR);
					--i;
				}
			}
		}
	}

	/// <summary>
	/// Only a player on a PATH or ROOM_CONNECTION tile can leave. The movement axis picks the pair
	/// of sides, and the player's position against the play area centre picks the side, so moving
	/// sideways left of centre means LEFT. Returns null when no neighbour is recorded on that side.
	/// </summary>
	public Room GetNextRoom(Player player)
	{
		TileType tile = player.GetTileType();
		switch(tile)
		{
			case TileType.ROOM_CONNECTION:
			case TileType.PATH:
			{								
				Location exit_location		= Location.NONE;
				switch(player.MovementDirection)
				{
					case PlayerMovementBase.Directions.Left:
					case PlayerMovementBase.Directions.Right:
					{
						exit_location = player.Tile.x < mainGrid.PlayArea.center.x ? Location.LEFT : Location.RIGHT;
					}
					break;

					case PlayerMovementBase.Directions.Up:
					case PlayerMovementBase.Directions.Down:
					{
						exit_location = player.Tile.y < mainGrid.PlayArea.center.y ? Location.BOTTOM : Location.TOP;
					}
					break;
				}
				
				switch(exit_location)
				{
					case Location.TOP:
					case Location.RIGHT:
					case Location.BOTTOM:
					case Location.LEFT:
					{
						Room next_room;
						if (ConnectedRoomTable.TryGetValue(exit_location, out next_room))
						{	
							return next_room;
						}						
					}
					break;

					default:
					{
						break;
					}
				}
			}
			break;
		}

		return null;
	}

	/// <summary>
	/// With a listener attached, a position that finds no neighbouring room throws
	/// NotSupportedException rather than raising OnExit with null.
	/// </summary>
	public void ExitRoom(Player player)
	{
		if(OnExit != null)
		{
			Room next_room = GetNextRoom(player);
			if (next_room == null)
			{
				throw new System.NotSupportedException();
			}
			OnExit(next_room);
		}
	}

	public void ExitRoom(Room next_room)
	{
        if(OnExit != null)
		{
			OnExit(next_room);
		}
	}

    /// <summary>
    /// With no previous room, the exit event is raised with this room as the destination.
    /// </summary>
    public void ExitToPreviousRoom()
    {
        if (LevelManager.Instance.PreviousRoom == null)
        {
            ExitRoom(this);
        }
        else
        {
            ExitRoom(LevelManager.Instance.PreviousRoom);
        }
    }
	
	public void ExitToFirstRoom()
	{
		if(OnExit != null)
		{
			OnExit(LevelManager.Instance.CurrentLevel.FirstRoom);
		}
	}

	public void Lock()
	{
		if(roomLock != null)
		{
			roomLock.Lock(false);
		}
	}

	public void Unlock()
	{
		if(roomLock != null)
		{
			roomLock.Unlock();
		}
	}

	protected void OnCleared()
	{		
		Unlock();
	}
	#endregion

	/// <summary>
	/// The copy gets cloned grids and cloned spawners, but it shares the same playerSpawnPointTable
	/// list. Connections, tileset, lock and state are not copied, so the copy needs its own
	/// connections and Initialize before use.
	/// </summary>
	public Room	Clone()
	{
		Room room					= new Room();		
		room.mainGrid				= mainGrid.Clone();
		room.floorGrid				= floorGrid.Clone();
		room.defaultPlayerSpawnPoint = defaultPlayerSpawnPoint;
		room.playerSpawnPointTable = playerSpawnPointTable;
		room.Path					= Path;
		room.itLocks				= itLocks;
		room.itIsBossRoom			= itIsBossRoom;
		room.itIsSecretRoom			= itIsSecretRoom;
		room.itIsIntro				= itIsIntro;
		room.SpawnPoints			= SpawnPoints.DeepClone();
		room.buildingDataTable		= buildingDataTable.DeepClone();		
		room.buildingTable			= room.buildingTable.DeepClone();		
		if (spawnerTable != null)
		{
			List<ISpawner> spawners		= new List<ISpawner>();
			foreach(ISpawner spawner in spawnerTable)
			{
				spawners.Add(spawner.Clone());
			}
			room.spawnerTable			= spawners;
		}

		return room;
	}
}
