/*
 * Grows a test layout of coloured room squares outward from a start tile until a set number of
 * rooms of each type has been placed. GenerationStartPass places the first ring from the start
 * tile's four sides. GenerationPass then keeps growing from the tiles added in the previous round
 * until total_rooms reaches zero. Each tile holds four connector flags (0 up, 1 right, 2 down, 3
 * left), which are closed as sides are used or blocked. Pressing Space after completion destroys
 * everything and starts again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestProceduralLevelGenerator : MonoBehaviour
{
	bool generationComplete = false;
	/// <summary>
	/// Running counter used to prefix tile names, so the grid order can be read in the hierarchy.
	/// </summary>
	int elementName = 0;

	MeshGenerator meshGenerator;

	/// <summary>
	/// The tile edge length. Tiles are stepped 0.75 of this apart, so neighbours overlap.
	/// </summary>
	float elementSize = 1;
	public float generationTimeStep;

	public int standardRooms;
	public int itemRooms;
	public int buildingRooms;
	public int bossRooms;
	public int secretRooms;

	/// <summary>
	/// Remaining rooms of each type for the current run. They are copied from the public targets
	/// and decremented as rooms are placed.
	/// </summary>
	int standard_rooms = 0;
	int item_rooms = 0;
	int building_rooms = 0;
	int boss_rooms = 0;
	int secret_rooms = 0;

	/// <summary>
	/// Sum of the remaining counters. GenerationPass stops when it reaches zero.
	/// </summary>
	int total_rooms = 0;

	public Color startRoomColor;
	public Color standardRoomColor;
	public Color itemRoomColor;
	public Color buildingRoomColor;
	public Color bossRoomColor;
	public Color secretRoomColor;

	/// <summary>
	/// Percent chances used when growing from the start tile. Boss and secret rooms have no
	/// first-pass chance and are never placed next to the start.
	/// </summary>
	[Header("First room")]
	[Range(0, 100)]
	public float pass1ChanceStandard;
	[Range(0, 100)]
	public float pass1ChanceItem;
	[Range(0, 100)]
	public float pass1ChanceBuilding;

	[Header("Normal Generation")]
	[Range(0, 100)]
	public float pass2ChanceStandard;
	[Range(0, 100)]
	public float pass2ChanceItem;
	[Range(0, 100)]
	public float pass2ChanceBuilding;
	[Range(0, 100)]
	public float pass2ChanceBoss;
	[Range(0, 100)]
	public float pass2ChanceSecret;

	/// <summary>
	/// Every tile placed in the current run, including the start tile, in creation order.
	/// </summary>
	[HideInInspector]
	public List<GameObject> generationGrid;

	/// <summary>
	/// Tiles added in the latest round. The next round grows from these.
	/// </summary>
	List<GameObject> newTilePool;
	List<GameObject> connectorPool;

	void Start()
	{
		meshGenerator = GetComponent<MeshGenerator>();
		generationComplete = false;
		ResetRoomCounters();

		generationGrid = new List<GameObject>();
		newTilePool = new List<GameObject>();
		connectorPool = new List<GameObject>();

		//add starting position
		GameObject start_tile = GenerateTileElement(new Vector2(0, 0), "start", startRoomColor);
		AddToGrid(start_tile);
		GenerationStartPass(start_tile);
	}

	/// <summary>
	/// Besides refilling the counters, this restarts tile naming at zero, which RestartGeneration
	/// relies on.
	/// </summary>
	void ResetRoomCounters()
	{
		elementName = 0;
		standard_rooms = standardRooms;
		item_rooms = itemRooms;
		building_rooms = buildingRooms;
		boss_rooms = bossRooms;
		secret_rooms = secretRooms;

		total_rooms = standard_rooms + item_rooms + building_rooms + boss_rooms + secret_rooms;
	}

	/// <summary>
	/// Names the tile as counter plus type, for example "3 item", before the counter advances.
	/// </summary>
	void AddToGrid(GameObject new_tile)
	{
		new_tile.name = elementName.ToString() + " " + new_tile.GetComponent<GeneratedLevelElement>().type;
		generationGrid.Add(new_tile);
		elementName += 1;
	}

	void Update()
	{

		if (Input.GetKeyDown(KeyCode.Space) && generationComplete)
		{
			RestartGeneration();
		}
	}

	/// <summary>
	/// Places a 0.5-sized marker square offset from new_position toward the side given. For
	/// example, side 1 (right) from (0,0) lands at (0.5, 0.125). The new_name argument is not used.
	/// </summary>
	void CreateConnector(int connector_index, Vector2 new_position, string new_name, Color new_color)
	{
		GameObject connector_to_create = new GameObject();
		float connector_percentage = 0.5f;

		//parse new origin position
		switch (connector_index)
		{
			case 0: //UP
				new_position.x += (connector_percentage / 4);
				new_position.y += (connector_percentage);
				break;
			case 1: //RIGHT
				new_position.x += (connector_percentage);
				new_position.y += (connector_percentage / 4);
				break;
			case 2: //DOWN
				new_position.x += (connector_percentage / 4);
				new_position.y -= (connector_percentage / 2);
				break;
			case 3: //LEFT
				new_position.x -= (connector_percentage / 2);
				new_position.y += (connector_percentage / 4);
				break;
		}

		connectorPool.Add(connector_to_create);
		meshGenerator.GenerateMesh(connector_to_create, new_position, 0.5f, new_color);
	}

	void RestartGeneration()
	{
		generationComplete = false;
		ResetRoomCounters();

		FlushList(generationGrid);
		FlushList(newTilePool);
		// Destroy happens at the end of the frame. The lists are cleared at once, though, so the
		// new run starts from empty pools.
		FlushList(connectorPool);

		//add starting position
		GameObject start_tile = GenerateTileElement(new Vector2(0, 0), "start", startRoomColor);
		AddToGrid(start_tile);
		GenerationStartPass(start_tile);
	}

	/// <summary>
	/// Any unrecognised type name reads the standard counter.
	/// </summary>
	int GetCurrentRoomTypeCount(string room_type)
	{
		switch (room_type)
		{
			default:
			case "standard":
				return standard_rooms;

			case "item":
				return item_rooms;

			case "building":
				return building_rooms;

			case "boss":
				return boss_rooms;

			case "secret":
				return secret_rooms;
		}
	}

	Color GetNewTileColor(string room_type)
	{
		switch (room_type)
		{
			case "standard":
			default:
				return standardRoomColor;

			case "item":
				return itemRoomColor;

			case "building":
				return buildingRoomColor;

			case "boss":
				return bossRoomColor;

			case "secret":
				return secretRoomColor;
		}
	}

	//generate rooms near start position
	void GenerationStartPass(GameObject current_tile)
	{
		// This repeats full passes over the four sides until at least one room is placed. Within a
		// side, standard is tried before item and building, and the first success closes that
		// connector, so later types on that side are skipped.
		while (newTilePool.Count < 1)
		{
			for (int i = 0; i < 4; i++)
			{
				GenerationLoop(i, current_tile, "standard");
				GenerationLoop(i, current_tile, "item");
				GenerationLoop(i, current_tile, "building");
			}
		}

		StartCoroutine(GenerationPass());
	}


	/// <summary>
	/// Nothing yields inside the loops, so the whole layout is built within the first step of this
	/// coroutine.
	/// </summary>
	IEnumerator GenerationPass()
	{
		while (total_rooms > 0)
		{
			// The previous round's tiles are copied before newTilePool is cleared, because the
			// loops below add new tiles to that same list.
			List<GameObject> oldTilePool = new List<GameObject>(newTilePool);

			newTilePool.Clear();

			while (newTilePool.Count == 0)
			{
				for (int i = 0; i < oldTilePool.Count; i++)
				{
					GameObject base_tile = oldTilePool[i];
					GeneratedLevelElement tile_properties = base_tile.GetComponent<GeneratedLevelElement>();

					// CheckForAvailableConnectors is true only when all four connectors are
					// closed. In that case, or for a boss tile, a random other tile is picked and
					// kept in oldTilePool[i] for later attempts in this round.
					if (tile_properties.type == "boss" || CheckForAvailableConnectors(base_tile))
					{
						oldTilePool[i] = PickRandomNewTile(base_tile);
					}

					// Each side is tried once per room type, in a fixed order, and every success
					// uses up one room.
					for (int j = 0; j < 4; j++)
					{
						GenerationLoop(oldTilePool[i], i, j, base_tile, "standard");
						GenerationLoop(oldTilePool[i], i, j, base_tile, "item");
						GenerationLoop(oldTilePool[i], i, j, base_tile, "building");
						GenerationLoop(oldTilePool[i], i, j, base_tile, "boss");
						GenerationLoop(oldTilePool[i], i, j, base_tile, "secret");
					}
				}
			}
		}

		generationComplete = true;
		CheckForAnyOverlappingTiles();

		yield return 0;
	}

	void GenerationLoop(int connector_index, GameObject current_tile, string room_type)
	{
		GeneratedLevelElement base_tile = current_tile.GetComponent<GeneratedLevelElement>();
		// Random.Range with ints returns 0 to 99, so the test passes on chance+1 of 100 values. A
		// chance of 30 gives 31%, 0 still gives 1%, and 100 always passes.
		if (base_tile.connectors[connector_index] && GetCurrentRoomTypeCount(room_type) > 0
			&& Random.Range(0, 100) <= GetNewTileSpawnChance(true, room_type))
		{
			DecreaseRoomCount(room_type);

			// The new tile is one 0.75 step from this tile's stored position. Closing the
			// connector stops a second room being placed on this side.
			Vector2 new_tile_position = base_tile.position + GetNextTilePosition(connector_index);
			base_tile.connectors[connector_index] = false;

			GameObject new_tile = GenerateTileElement(new_tile_position, room_type, GetNewTileColor(room_type));
			// Taking the opposite twice gives back the original side (1 becomes 3, then 1 again).
			// The marker is drawn on the side of current_tile the new room was placed on.
			CreateConnector(
				GetOppositeConnector(GetOppositeConnector(connector_index)),
				current_tile.transform.position,
				"connector", Color.magenta);

			//clear connector on new tile
			new_tile.GetComponent<GeneratedLevelElement>().connectors[GetOppositeConnector(connector_index)] = false;

			AddToGrid(new_tile);
			newTilePool.Add(new_tile);
		}
	}

	//more specific overload
	void GenerationLoop(GameObject tile, int old_connector_index, int new_connector_index, GameObject current_tile, string room_type)
	{
		GeneratedLevelElement base_tile = current_tile.GetComponent<GeneratedLevelElement>();
		if (base_tile.connectors[new_connector_index])
		{
			Vector2 new_tile_position = base_tile.position + GetNextTilePosition(new_connector_index);
			if (CheckIfPositionIsFree(tile, new_connector_index, new_tile_position)
				&& GetCurrentRoomTypeCount(room_type) > 0 && total_rooms > 0
				&& Random.Range(0, 100) <= GetNewTileSpawnChance(false, room_type))
			{
				DecreaseRoomCount(room_type);

				//generate new tile
				GameObject new_tile = GenerateTileElement(new_tile_position, room_type, GetNewTileColor(room_type));
				CreateConnector(
					GetOppositeConnector(GetOppositeConnector(new_connector_index)),
					current_tile.transform.position,
					"connector",
					Color.white);

				//clear connector on new tile
				new_tile.GetComponent<GeneratedLevelElement>().connectors[GetOppositeConnector(new_connector_index)] = false;

				AddToGrid(new_tile);
				newTilePool.Add(new_tile);
			}
		}
	}

	/// <summary>
	/// This draws until it finds a tile that is not the start, not a boss and not old_tile. The
	/// grid must hold at least one such tile, otherwise the loop never ends.
	/// </summary>
	public GameObject PickRandomNewTile(GameObject old_tile)
	{
		GameObject random_tile = null;
		while (random_tile == null)
		{
			random_tile = generationGrid[Random.Range(0, generationGrid.Count)];
			GeneratedLevelElement random_tile_proper = random_tile.GetComponent<GeneratedLevelElement>();
			if (random_tile_proper.type == "start" || random_tile_proper.type == "boss")
			{
				random_tile = null;
			}
			if (random_tile == old_tile)
			{
				random_tile = null;
			}
		}
		return random_tile;
	}

	/// <summary>
	/// Boss and secret rooms return their second-pass chance whatever start_tile is. Unknown types
	/// use the standard chances.
	/// </summary>
	float GetNewTileSpawnChance(bool start_tile, string room_type)
	{
		switch (room_type)
		{
			case "standard":
			default:
				if (start_tile)
					return pass1ChanceStandard;
				return pass2ChanceStandard;
			case "item":
				if (start_tile)
					return pass1ChanceItem;
				return pass2ChanceItem;
			case "building":
				if (start_tile)
					return pass1ChanceBuilding;
				return pass2ChanceBuilding;
			case "boss":
				return pass2ChanceBoss;
			case "secret":
				return pass2ChanceSecret;
		}
	}

	public void FlushList(List<GameObject> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			Destroy(list[i]);
		}

		list.Clear();
	}

	/// <summary>
	/// total_rooms is decremented even for an unrecognised type, so it can drift from the sum of
	/// the typed counters.
	/// </summary>
	public void DecreaseRoomCount(string room_type)
	{
		switch (room_type)
		{
			case "standard":
				standard_rooms--;
				break;
			case "item":
				item_rooms--;
				break;
			case "building":
				building_rooms--;
				break;
			case "boss":
				boss_rooms--;
				break;
			case "secret":
				secret_rooms--;
				break;
		}

		total_rooms--;
	}

	/// <summary>
	/// This returns true only when every one of the four connectors is closed, and false as soon as
	/// any is open.
	/// </summary>
	bool CheckForAvailableConnectors(GameObject tile)
	{
		for (int i = 0; i < 4; i++)
		{
			if (tile.GetComponent<GeneratedLevelElement>().connectors[i])
				return false;
		}
		return true;
	}

	/// <summary>
	/// Unity's Vector2 equality allows a tiny float tolerance, so positions reached through
	/// different sums of 0.75 steps still match. A hit also closes the tested connector on
	/// base_tile.
	/// </summary>
	bool CheckIfPositionIsFree(GameObject base_tile, int connector_index, Vector2 new_tile_position)
	{
		for (int i = 0; i < generationGrid.Count; i++)
		{
			Vector2 current_pos = generationGrid[i].GetComponent<GeneratedLevelElement>().position;
			if (new_tile_position == current_pos)
			{
				//can't spawn other tile here
				base_tile.GetComponent<GeneratedLevelElement>().connectors[connector_index] = false;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Compares every pair of tiles once, O(n²), and only logs matches. Nothing is removed.
	/// </summary>
	void CheckForAnyOverlappingTiles()
	{
		for (int i = 0; i < generationGrid.Count - 1; i++)
		{
			for (int j = i + 1; j < generationGrid.Count; j++)
			{
				if (generationGrid[i].GetComponent<GeneratedLevelElement>().position
					== generationGrid[j].GetComponent<GeneratedLevelElement>().position)
				{
					Debug.Log("ERROR between tile " + generationGrid[i].name + " and tile " + generationGrid[j].name);
				}
			}
		}
	}

	GameObject GenerateTileElement(Vector2 new_position, string new_name, Color new_color)
	{
		GameObject new_tile = new GameObject();

		new_tile.AddComponent<GeneratedLevelElement>();
		new_tile.GetComponent<GeneratedLevelElement>().position = new_position;
		new_tile.GetComponent<GeneratedLevelElement>().type = new_name;

		// The square is generated at the tile's logical position, so stored position and drawn
		// position agree.
		meshGenerator.GenerateMesh(new_tile, new_tile.GetComponent<GeneratedLevelElement>().position, elementSize, new_color);

		return new_tile;
	}

	Vector2 GetNextTilePosition(int connector_index)
	{
		Vector2 next_pos;

		// With elementSize 1 the step is 0.75. Going right from (0,0) gives (0.75,0), so
		// side-by-side squares overlap by 0.25.
		float tile_percentage = elementSize * 0.75f;

		switch (connector_index)
		{
			case 0: //UP      
				next_pos = new Vector2(0, tile_percentage);
				break;
			case 1: //RIGHT            
				next_pos = new Vector2(tile_percentage, 0);
				break;
			case 2: //DOWN             
				next_pos = new Vector2(0, -tile_percentage);
				break;
			case 3: //LEFT     
				next_pos = new Vector2(-tile_percentage, 0);
				break;
			default:
				next_pos = new Vector2(0, tile_percentage);
				break;
		}

		return next_pos;
	}

	/// <summary>
	/// This pairs 0 with 2 and 1 with 3. Any index outside 0 to 3 maps to 2.
	/// </summary>
	int GetOppositeConnector(int connector_index)
	{
		int opposite;

		switch (connector_index)
		{
			case 0: //UP                
			default:
				opposite = 2; //DOWN
				break;
			case 1: //RIGHT                
				opposite = 3; //LEFT
				break;
			case 2: //DOWN                
				opposite = 0; //UP
				break;
			case 3: //LEFT 
				opposite = 1; //RIGHT
				break;
		}

		return opposite;
	}
}
