/*
 * Collects level-generation settings from UI controls, builds a ProceduralLevelGenerator from them
 * and draws the resulting room layout as coloured UI panels. generateLevel reads the controls,
 * runs the generator, records each freshly produced seed in a history list that the previous and
 * next buttons walk, then clears and redraws the map. Serialize and Deserialize move the same
 * settings to and from a LevelSetPiece wrapped for JSON. GetLevelInstance returns the last
 * generated level, with an enemy spawner built from the selected presets, and stays null until
 * generateLevel has run once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utility.IO;
using Utility.JSON;
using Random = System.Random;

public class ProceduralLevelEditor : EditorView
{
	public UIRange totalRange;
	public UIRange itemRange;
	public UIRange buildingRange;
	public UIRange pathRange;
	public UIRange crateRange;
	public UIRange silverChestRange;

	public InputField inputSeed;

	public UIComboBox levelSelector;

	public UIFileSelector enemyPresetDefaultSelector;
	public UIFileSelector enemyPresetSmallSelector;
	public UIFileSelector enemyPresetMediumSelector;
	public UIFileSelector enemyPresetBigSelector;

	public RectTransform rectTransform;

	public Button generate;
	public Button previousSeed;
	public Button nextSeed;
	public Toggle firstLevel;
	public Toggle finalLevel;
	public Toggle keepSeed;
	public Text totalText;
	public Text itemText;
	public Text buildingText;
	public Text standardText;
	public Text pathText;
	public Text percentText;

	public Slider slider;

	public List<LevelSetPiece.RoomData> roomData;

	ProceduralLevelGenerator proceduralLevelGenerator;

	/// <summary>
	/// History of seeds produced while keepSeed was off, created on the first such run;
	/// seedStackIndex marks the entry currently shown.
	/// </summary>
	private List<int> seedStack;
	private int seedStackIndex;

	/// <summary>
	/// Every panel and connector bar drawRoom creates, kept so destroyVisualMap can remove them all
	/// before a redraw.
	/// </summary>
	List<GameObject> visualList;

	/// <summary>
	/// Sets default ranges and leaves both seed buttons disabled until a seed history exists.
	/// </summary>
	public void Start()
	{
		this.levelSelector.Populate(typeof(LevelEnum));
		this.levelSelector.Select(LevelEnum.level1.ToString());

		this.totalRange.SetRange(new Point(15, 15));
		this.itemRange.SetRange(new Point(1, 1));
		this.buildingRange.SetRange(new Point(1, 1));
		this.pathRange.SetRange(new Point(6, 6));
		this.crateRange.SetRange(new Point(2, 4));
		this.silverChestRange.SetRange(new Point(0, 2));

		generate.onClick.AddListener(() => { generateLevel(); });
		firstLevel.isOn = false;
		keepSeed.isOn = false;
		slider.value = 0.0f;
		showValue();
		slider.onValueChanged.AddListener((float a) => { showValue(); });

		previousSeed.onClick.AddListener(OnPreviousSeed);
		previousSeed.interactable = false;
		nextSeed.onClick.AddListener(OnNextSeed);
		nextSeed.interactable = false;
	}

	public void showValue()
	{
		// Shows the slider value scaled by 100, so 0.5 displays as "50".
		percentText.text = (slider.value * 100).ToString();
	}

	public void generateLevel()
	{
		string level_name = levelSelector.SelectedName;
		Point t_range = this.totalRange.GetRangeAsPoint();
		Point i_range = this.itemRange.GetRangeAsPoint();
		Point b_range = this.buildingRange.GetRangeAsPoint();
		Point p_range = this.pathRange.GetRangeAsPoint();

		float connection_chance = slider.value;
		// With keepSeed off the seed stays 0, and the seed the generator actually used is read
		// back from it afterwards.
		int seed = 0;
		if (keepSeed.isOn)
		{
			// int.Parse throws on empty or non-numeric text, which stops generation before the
			// generator is built.
			seed = int.Parse(inputSeed.text);
		}
		FileHelper.ItReadsFromResources = true;
		proceduralLevelGenerator = new ProceduralLevelGenerator(level_name, roomData, t_range, i_range, b_range, p_range, crateRange.GetRangeAsPoint(), silverChestRange.GetRangeAsPoint(), connection_chance, firstLevel.isOn, finalLevel.isOn, seed);

		proceduralLevelGenerator.generateLevel();

		// Writing the used seed back lets a later run with keepSeed on reproduce the same level.
		inputSeed.text = proceduralLevelGenerator.Seed.ToString();
		// Only fresh seeds are pushed; the previous and next handlers switch keepSeed on before
		// replaying, so walking the history never adds to it, and a new entry becomes current, so
		// there is no next entry yet.
		if (!keepSeed.isOn)
		{
			if (seedStack == null)
			{
				seedStack = new List<int>();
			}
			seedStack.Add(proceduralLevelGenerator.Seed);
			this.seedStackIndex = seedStack.Count - 1;
			previousSeed.interactable = true;
			nextSeed.interactable = false;
		}

		// The first call only creates the list; later calls remove the previous drawing first.
		if (visualList == null)
		{
			visualList = new List<GameObject>();
		}
		else
		{
			destroyVisualMap();
		}
		
		drawExistingMap();
	}

	private void destroyVisualMap()
	{
		if (visualList != null)
		{
			foreach (var v in visualList)
			{
				UnityEngine.Object.Destroy(v);
			}
			visualList.Clear();
		}
	}

	/// <summary>
	/// Generates the seed that created the previous level in the seedStack;
	/// </summary>
	public void OnPreviousSeed()
	{
		// Turning keepSeed on makes generateLevel parse the restored text instead of producing a
		// new seed; with history 11, 22, 33 at index 2, this moves to index 1, shows "22" and
		// enables both buttons.
		keepSeed.isOn = true;
		if (seedStackIndex > 0)
		{
			seedStackIndex--;
			inputSeed.text = seedStack[seedStackIndex].ToString();
			previousSeed.interactable = seedStackIndex > 0;
			nextSeed.interactable = true;
			generateLevel();
		}
	}

	/// <summary>
	/// Generates the seed that created the next level in the seedStack;
	/// </summary>
	public void OnNextSeed()
	{
		keepSeed.isOn = true;
		// With history 11, 22, 33 at index 1, this moves to index 2, shows "33" and disables the
		// next button because no later entry exists.
		if (seedStackIndex < seedStack.Count - 1)
		{
			seedStackIndex++;
			inputSeed.text = seedStack[seedStackIndex].ToString();
			previousSeed.interactable = true;
			nextSeed.interactable = seedStackIndex < seedStack.Count - 1;
			generateLevel();
		}
	}

	/// <summary>
	/// Places each room relative to the start room at 75 units per grid step, so a room two steps
	/// below the start lands at y = -150. If a room falls below the bottom of the panel, everything
	/// drawn so far is destroyed and the whole map is redrawn 50 units higher, repeating until it
	/// fits. The break ends this loop, because the recursive call has already drawn every room.
	/// </summary>
	private void drawExistingMap(int offset_x = 0, int offset_y = 0)
	{
		foreach (var room in proceduralLevelGenerator.RoomList)
		{
			int delta_x = room.gridPosition.x - proceduralLevelGenerator.StartRoom.gridPosition.x;
			int delta_y = room.gridPosition.y - proceduralLevelGenerator.StartRoom.gridPosition.y;
			int x = 0;
			int y = 0;

			x = delta_x * 75 + offset_x;
			y = delta_y * 75 + offset_y;
			this.rectTransform.gameObject.SetActive(true);
			if (this.rectTransform.rect.yMin > y)
			{
				destroyVisualMap();
				drawExistingMap(0, offset_y +50);
				break;
			}

			drawRoom(x, y, room);
		}
	}

	/// <summary>
	/// Draws one room as a 50 by 50 panel tinted by type; standard rooms on the main path are
	/// magenta and others yellow, and types not listed keep the panel's default colour.
	/// </summary>
	private void drawRoom(int x, int y, ProceduralLevelGenerator.ProceduralRoom room)
	{
		UIComponentFactory factory = UIComponentFactory.Instance;
		Text text;
		GameObject visual_out_room = factory.InstantiatePanel(this.rectTransform).gameObject;
		switch (room.type)
		{
			case RoomType.Start:
				visual_out_room.GetComponent<Image>().color = UnityEngine.Color.green;
				break;
			case RoomType.Standard:
				if (proceduralLevelGenerator.MainPath.Contains(room))
				{
					visual_out_room.GetComponent<Image>().color = UnityEngine.Color.magenta;
				}
				else
				{
					visual_out_room.GetComponent<Image>().color = UnityEngine.Color.yellow;
				}
				break;
			case RoomType.Item:
				visual_out_room.GetComponent<Image>().color = UnityEngine.Color.gray;
				break;
			case RoomType.Building:
				visual_out_room.GetComponent<Image>().color = UnityEngine.Color.cyan;
				break;
			case RoomType.Boss:
				visual_out_room.GetComponent<Image>().color = UnityEngine.Color.red;
				break;
		}
		RectTransform visual_room = (RectTransform)visual_out_room.transform;
		factory.SetAnchor(visual_room, TextAnchor.MiddleCenter, false);
		visual_room.sizeDelta = new Vector2(50, 50);

		text = factory.InstantiateText(room.room.name, visual_room, TextAnchor.MiddleCenter);
		factory.Stretch((RectTransform)text.transform, UIComponentStretch.HorizontalAndVertical);

		// The position is set after reparenting so that x and y are relative to the map's rect.
		visual_room.SetParent(this.rectTransform.transform);
		visual_room.localPosition = new Vector3(x, y, 0);
		visualList.Add(visual_out_room);

		if (room.room.ConnectedRoomTable != null)
		{
			// Each connection gets a thin black bar 37 units from the room centre, about half of
			// the 75-unit step, so it sits in the gap between neighbouring panels; a room at (75,
			// 0) with a RIGHT connection gets a 15 by 3 bar at (112, 0).
			foreach (var item in room.room.ConnectedRoomTable)
			{
				GameObject visual_connection_room = factory.InstantiatePanel(this.rectTransform).gameObject;
				visual_room = (RectTransform)visual_connection_room.transform;
				factory.SetAnchor(visual_room, TextAnchor.MiddleCenter, false);
				visual_room.SetParent(this.rectTransform.transform);

				visual_connection_room.GetComponent<Image>().color = UnityEngine.Color.black;
				switch (item.Key)
				{
					case Location.TOP:
						visual_room.sizeDelta = new Vector2(3, 15);
						visual_room.localPosition = new Vector3(x, y + 37, 0);
						break;
					case Location.BOTTOM:
						visual_room.sizeDelta = new Vector2(3, 15);
						visual_room.localPosition = new Vector3(x, y - 37, 0);
						break;
					case Location.LEFT:
						visual_room.sizeDelta = new Vector2(15, 3);
						visual_room.localPosition = new Vector3(x - 37, y, 0);
						break;
					case Location.RIGHT:
						visual_room.sizeDelta = new Vector2(15, 3);
						visual_room.localPosition = new Vector3(x + 37, y, 0);
						break;
				}
				visualList.Add(visual_connection_room);
			}
		}
	}

	public override void Activate(Grid grid)
	{
	}

	public override void Deactivate()
	{
	}

	/// <summary>
	/// The stored flags can only switch the toggles on, so a toggle already on stays on when the
	/// loaded value is false.
	/// </summary>
	public override void Deserialize(string json)
	{
		JSONReader reader = new JSONReader();
		var s = reader.Deserialize<JSONSerializableBase<LevelTechnique>>(json);

		LevelSetPiece set_piece = s.Instance as LevelSetPiece;
		totalRange.SetRange(set_piece.totalRange);
		itemRange.SetRange(set_piece.itemRange);
		buildingRange.SetRange(set_piece.buildingRange);
		pathRange.SetRange(set_piece.pathRange);
		crateRange.SetRange(set_piece.crateRange);
		silverChestRange.SetRange(set_piece.silverChestRange);
		if (set_piece.firstLevel == true)
		{
			firstLevel.isOn = true;
		}
		if (set_piece.finalLevel == true)
		{
			finalLevel.isOn = true;
		}
		levelSelector.Select(set_piece.level);

		// A stored chance of exactly 0 loads as 0.5, so a zero connection chance does not survive
		// a save and load.
		if (set_piece.connectionChance == 0.0f)
		{
			slider.value = 0.5f;
		}
		else
		{
			slider.value = set_piece.connectionChance;
		}
	}

	/// <summary>
	/// The single default preset wins when chosen; the small, medium and big presets are used only
	/// when the default is empty and all three are chosen. If any needed preset deserializes to
	/// null, the level keeps whatever spawner it already had.
	/// </summary>
	public override Level GetLevelInstance()
	{
		Level level = null;
		if (proceduralLevelGenerator != null)
		{
			level = proceduralLevelGenerator.finalLevel;
			if (string.IsNullOrEmpty(enemyPresetDefaultSelector.SelectedPath) == false)
			{
				ListEnemyPreset preset = DeserializeEnemyPreset(enemyPresetDefaultSelector.SelectedPath);
				if (preset != null)
				{
					level.EnemySpawnManager = new ProceduralEnemySpawner(preset);
				}
			}
			else if ((string.IsNullOrEmpty(enemyPresetSmallSelector.SelectedPath) == false) && 
				(string.IsNullOrEmpty(enemyPresetMediumSelector.SelectedPath) == false) && 
				(string.IsNullOrEmpty(enemyPresetBigSelector.SelectedPath) == false))
			{
				ListEnemyPreset small = DeserializeEnemyPreset(enemyPresetSmallSelector.SelectedPath);
				ListEnemyPreset med = DeserializeEnemyPreset(enemyPresetMediumSelector.SelectedPath);
				ListEnemyPreset big = DeserializeEnemyPreset(enemyPresetBigSelector.SelectedPath);

				if (small != null && med != null && big != null)
				{
					level.EnemySpawnManager = new ProceduralEnemySpawner(small, med, big);
				}
			}
		}
		return level;
	}

	/// <summary>
	/// Converts the selected path to a relative one and reads the preset JSON through the resources
	/// loader.
	/// </summary>
	public ListEnemyPreset DeserializeEnemyPreset(string selected_path)
	{
		string relative_path = PathHelper.GetRelativePath(selected_path);
		JSONReader reader = new JSONReader();
		return reader.Deserialize<JSONSerializableBase<ListEnemyPreset>>( FileHelper.ReadJSONEvaluateFromResources(relative_path)).Instance;
	}

	public override Room GetRoomInstance()
	{
		return null;
	}

	/// <summary>
	/// Writes the same values that Deserialize reads back; the seed is not part of the saved data.
	/// </summary>
	public override string Serialize()
	{
		Point total_range = totalRange.GetRangeAsPoint();
		Point item_range = itemRange.GetRangeAsPoint();
		Point building_range = buildingRange.GetRangeAsPoint();
		Point path_range = pathRange.GetRangeAsPoint();
		Point crate_range = crateRange.GetRangeAsPoint();
		Point silver_chest_range = silverChestRange.GetRangeAsPoint();

		LevelSetPiece set_piece = new LevelSetPiece(total_range, item_range, building_range, path_range, crate_range, silver_chest_range, firstLevel.isOn, finalLevel.isOn, levelSelector.SelectedName, slider.value);
		JSONSerializableBase<LevelTechnique> json = new JSONSerializableBase<LevelTechnique>(set_piece);
		JSONWriter writer = new JSONWriter(false);
		writer.Serialize(json);
		return writer.Text;
	}
}
