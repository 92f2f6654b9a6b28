/*
 * Edits a single room set piece and shows it in the scene. Start wires the panel's inputs to
 * handlers. GenerateRoom, or Deserialize, creates the RoomSetPiece that nearly every other handler
 * reads through setPiece.Room. Edits are written into that room, while scene proxies (text labels,
 * sprites and building meshes) are kept in proxyTable and buildingTable so that Clear can destroy
 * them. Visualize rebuilds the grid and all proxies from the room's data. Serialize and
 * GetRoomInstance copy the panel's toggles into the set piece before handing it out, and Serialize
 * refuses rooms in which the anomaly scan finds a MAIN problem.
 */
using System.Collections.Generic;
using Utility.Memory;
using Utility.JSON;
using UnityEngine;
using UnityEngine.UI;
using UI;
using UI.Dialog;
using System.IO;
using System.Linq;

[System.Serializable]
public class SetPieceEditor : EditorView
{
    /// <summary>
    /// Result of RoomHasAnomalie. MAIN means a passable main tile touches a NONE tile, FLOOR means
    /// a water floor tile lies under a main tile that is neither BLOCKED nor BUILDING, and NONE
    /// means neither was found; Serialize throws only on MAIN.
    /// </summary>
    private enum RoomAnomalie
    {
        NONE,
        MAIN,
        FLOOR
    }

    public InputField inputWidth;
    public InputField inputHeight;
    public InputField inputPadding;
    public Toggle preGenerateIndestructibles;
    public Toggle preGenerateDestructibles;
    public Toggle itLocks;
    public Toggle itIsBossRoom;
    public Toggle generateDestructibles;
    public Toggle itIsSecret;
    public Toggle itIsIntro;

    public Button buttonGenerate;
    public Button buttonRemoveSpawnable;
    public Button buttonAddBuilding;
    public Button buttonToggleSetPiece;
    public Button buttonClearDetail;
    public Button buttonFloorPanel;
    public Button buttonSearch;
    public Button buttonRemoveAllSpawners;
    public Button buttonTileType;
    public UIComboBox comboBoxTileType;
    public UIComboBox comboBoxSpawnableType;
    public UIComboBox comboBoxItemType;
    /// <summary>
    /// Its Vector2 range goes into GridGenerator.DestructibleSpawnChance when a room is generated,
    /// and into the runtime GridGenerator built by Serialize and GetRoomInstance.
    /// </summary>
    public UIRange destructibleSpawnChanceRange;

    public Material selectionMaterial;

    public SetPieceFloorEditor floorEditor;

    /// <summary>
    /// Null until GenerateRoom or Deserialize runs; most handlers dereference it without a check,
    /// so a room has to be generated or loaded first.
    /// </summary>
    private RoomSetPiece setPiece = null;
    /// <summary>
    /// Set by Activate and dropped by Deactivate; Visualize does nothing while it is null.
    /// </summary>
    private Grid grid = null;
    private WorldSelector selection = null;
    /// <summary>
    /// Tile to proxy object, created lazily by AddProxy; only the first proxy on a tile is a key,
    /// and later ones hang under it as children.
    /// </summary>
    private Dictionary<Point, GameObject> proxyTable = null;
    /// <summary>
    /// Building meshes placed by AddBuilding(path, position); they hold no room data, so Clear can
    /// destroy them freely.
    /// </summary>
    private List<BuildingInteractable> buildingTable = null;
    /// <summary>
    /// The tileset last passed to Room.Initialize by VisualizeRoom, kept so that its set piece
    /// instance can be destroyed before another tileset replaces it.
    /// </summary>
    private TilesetResource visualizationTileset = null;
    /// <summary>
    /// Tile captured when the Add Building dialog opens, read later by LoadBuildingAtPath once a
    /// file is picked.
    /// </summary>
    private Point buildingPosition;

    // MONOBEHAVIOUR METHODS

    void Start()
    {
        buttonGenerate.onClick.AddListener(this.GenerateRoom);

        comboBoxTileType.Populate(typeof(EditorTileType));
        comboBoxTileType.SelectionChanged += this.OnChangeTileType;

        comboBoxSpawnableType.Populate(typeof(SpawnableType));
        comboBoxSpawnableType.SelectionChanged += this.OnSelectSpawnableType;

        comboBoxItemType.Populate(typeof(ItemType));
        comboBoxItemType.SelectionChanged += this.OnSelectItemType;

        buttonRemoveSpawnable.onClick.AddListener(this.RemoveSpawner);
        buttonAddBuilding.onClick.AddListener(this.AddBuilding);
        buttonClearDetail.onClick.AddListener(this.ClearDetail);
        buttonToggleSetPiece.onClick.AddListener(this.ToggleSetPiece);
        buttonRemoveAllSpawners.onClick.AddListener(this.RemoveAllSpawners);
        buttonTileType.onClick.AddListener(this.PrintTileType);

        // Each initial isOn is set before its listener is added, so the starting value does not
        // call OnToggleItLocks or OnToggleBossRoom, which both write to a setPiece that does not
        // exist yet.
        itLocks.isOn = true;
        itLocks.onValueChanged.AddListener(this.OnToggleItLocks);

        itIsBossRoom.isOn = false;
        itIsBossRoom.onValueChanged.AddListener(this.OnToggleBossRoom);

        generateDestructibles.isOn = false;
        generateDestructibles.gameObject.SetActive(!preGenerateIndestructibles.isOn);

        itIsSecret.isOn = false;
        itIsIntro.isOn = false;

        selection = FindObjectOfType<WorldSelector>();

        // A range whose minimum and maximum are both 0.25 gives a fixed destructible spawn chance
        // until the user widens it.
        destructibleSpawnChanceRange.SetRange(new Vector2(0.25f, 0.25f));

        inputWidth.text = "9";
        inputHeight.text = "7";
        inputPadding.text = "1";

        buttonFloorPanel.onClick.AddListener(delegate { this.ToggleFloorEditor(); });
        buttonSearch.onClick.AddListener(this.OnSearchForAnomalies);
    }

    /// <summary>
    /// Hands the current set piece to the floor editor and pushes that editor onto the container's
    /// view stack, so this view stays underneath and comes back when the floor editor is popped.
    /// </summary>
    private void ToggleFloorEditor()
    {
        floorEditor.gameObject.SetActive(true);
        floorEditor.Activate(setPiece);
        this.Container.PushView(floorEditor);
    }

    /// <summary>
    /// Rebuilds a room in place: its old generation is cleared, it is initialized with the tileset
    /// that its intro and boss flags select, and it is generated again.
    /// </summary>
    private void reloadGrid(Room room)
    {
        room.ClearGeneration(true);
        room.Initialize(this.GetRoomTileset(room));
        room.Generate();
    }

    /// <summary>
    /// UpdateTileset is subscribed only while this view is enabled. The selector is shown for the
    /// same period, so while a file dialog sets enabled to false the selection is hidden and the
    /// Delete key is ignored.
    /// </summary>
    void OnEnable()
    {
        RuntimeEditorManager.Instance.OnTilesetChanged.AddListener(this.UpdateTileset);
        if(selection != null)
            this.selection.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        RuntimeEditorManager.Instance.OnTilesetChanged.RemoveListener(this.UpdateTileset);
        if (selection != null)
            this.selection.gameObject.SetActive(false);
    }

    void Update()
    {
        // Delete removes the spawner on the single selected tile; RemoveSpawner ignores selections
        // that are larger than one tile.
        if(Input.GetKeyDown(KeyCode.Delete))
        {
            this.RemoveSpawner();
        }
    }

    // EDITOR METHODS

    private void GenerateRoom()
    {
        // int.Parse throws on empty or non-numeric text, which stops the method before the old
        // room is cleared or replaced.
        int width = int.Parse(this.inputWidth.text);
        int height = int.Parse(this.inputHeight.text);
        int room_padding = int.Parse(this.inputPadding.text);

        // The previous room's generated content is cleared before setPiece points to a new room,
        // so nothing of the old room stays in the scene.
        if(this.setPiece != null)
        {
            this.setPiece.Room.ClearGeneration(true);
        }

        RoomGenerator room_generator = new RoomGenerator();
        room_generator.RoomPadding = room_padding;
        // A single area of width by height; Deserialize later recovers these inputs from the
        // finished room's size and its padding.
        room_generator.Initialize(new AreaGenerator[] { new AreaGenerator(1, width, height) });

        GridGenerator grid_generator = new GridGenerator();
        grid_generator.GenerateIndestructibles = this.preGenerateIndestructibles.isOn;
        grid_generator.GenerateDestructibles = this.preGenerateDestructibles.isOn;
        grid_generator.DestructibleSpawnChance = this.destructibleSpawnChanceRange.GetRange();

        this.setPiece = new RoomSetPiece(room_generator.InstantiateRoom(), null);

        this.setPiece.Room.ItLocks = this.itLocks.isOn;
        this.setPiece.Room.ItIsBossRoom = this.itIsBossRoom.isOn;
        this.setPiece.Room.ItIsIntro = this.itIsIntro.isOn;
        this.setPiece.Room.ItIsSecretRoom = this.itIsSecret.isOn;

        // The grid is filled only after the room flags are set, so the generator sees the room
        // exactly as it will be saved.
        grid_generator.GenerateGrid(this.setPiece.Room.MainGrid, this.setPiece.Room.Padding);

        // No clearing is done here because the room was just created; VisualizeRoom only picks the
        // tileset, initializes the room and redraws it.
        this.VisualizeRoom(this.setPiece.Room, false);

        // After the first generation the same button rebuilds the room from the inputs, so its
        // label changes to Reset.
        this.buttonGenerate.GetComponentInChildren<Text>().text = "Reset";

        // Pre-generated destructibles and runtime destructibles exclude each other: the runtime
        // toggle is forced off and hidden, so Serialize and GetRoomInstance attach no runtime
        // GridGenerator.
        if(this.preGenerateDestructibles.isOn)
        {
            this.generateDestructibles.isOn = false;
            this.generateDestructibles.gameObject.SetActive(false);
        }
        else
        {
            this.generateDestructibles.gameObject.SetActive(true);
        }
    }

    private void UpdateTileset()
    {
        if (this.setPiece != null)
        {
            this.VisualizeRoom(this.setPiece.Room);
        }
    }

    /// <summary>
    /// Picks the tileset by priority, intro over boss room over default, initializes the room with
    /// it and redraws through Visualize. The boss check reads setPiece.Room, which is the same room
    /// in every caller shown here.
    /// </summary>
    private void VisualizeRoom(Room room, bool clear_generation = true)
    {
        if (clear_generation)
        {
            room.ClearGeneration(true);
        }

        // The previous tileset's set piece instance is destroyed only when that tileset is loaded
        // and not empty and its prefab is a SetPieceTileset.
        if (this.visualizationTileset != null && !this.visualizationTileset.IsEmpty && this.visualizationTileset.IsLoaded)
        {
            SetPieceTileset set_piece_tileset = this.visualizationTileset.Prefab as SetPieceTileset;

            if (set_piece_tileset != null)
            {
                set_piece_tileset.DestroySetPiece();
            }
        }

        if(room.ItIsIntro)
        {
            this.visualizationTileset = RuntimeEditorManager.Instance.EnvironmentTileset.introTileset;
        }
        else if(this.setPiece.Room.ItIsBossRoom)
        {
            this.visualizationTileset = RuntimeEditorManager.Instance.EnvironmentTileset.bossRoomTileset;
        }
        else
        {
            this.visualizationTileset = RuntimeEditorManager.Instance.EnvironmentTileset.defaultTileset;
        }
            
        room.Initialize(this.visualizationTileset);

        this.Visualize();
    }

    private void OnChangeTileType(string tile_type_name)
    {
        if (this.selection.HasSelection)
        {
            // The combo box item name is parsed back into EditorTileType, and RuntimeEditorManager
            // maps it to the TileType that is written into the grid.
            TileType tile_type = RuntimeEditorManager.Instance.GetTileType((EditorTileType)System.Enum.Parse(typeof(EditorTileType), tile_type_name));
                
            switch (tile_type)
            {
                case TileType.PLAYER_SPAWN:
                    {
                        // A player spawn is placed on the selection's Min tile alone, and the
                        // number that AddPlayerSpawnPoint returns becomes the label, as in "P3".
                        this.AddPlayerSpawnProxy(this.selection.Min, this.setPiece.Room.AddPlayerSpawnPoint(this.selection.Min.x, this.selection.Min.y));
                        break;
                    }                       
                case TileType.BRIDGE:
                    {
                        TileGrid floor = this.setPiece.Room.FloorGrid;
                        TileGrid grid = this.setPiece.Room.MainGrid;

                        // Max is exclusive here. For Min (2,3) and Max (5,4) the loop covers
                        // columns 2 to 4 on row 3: three tiles become FLOOR in the main grid and
                        // water in the floor grid.
                        int row = this.selection.Min.y;
                        while(row < this.selection.Max.y)
                        {
                            int column = this.selection.Min.x;
                            while(column < this.selection.Max.x)
                            {
                                grid.SetTileType(column, row, TileType.FLOOR, false);
                                floor.SetTileType(column, row, TileType.FLOOR_TILE_WATER, false);

                                column++;
                            }
                            row++;
                        }

                        // The floor grid is refreshed once for the whole rectangle after every
                        // tile has been set.
                        floor.Update(this.selection.Min, this.selection.Max);
                        break;
                    }
                default:
                    {
                        // All other types go through EditorTileHelper for the whole selection,
                        // which also receives the pre-generate indestructibles flag.
                        EditorTileHelper.SetTileType(this.setPiece.Room.MainGrid, tile_type, this.selection.Min, this.selection.Max, this.preGenerateIndestructibles.isOn);
                        break;
                    }
            }
        }
    }

    private void OnSelectSpawnableType(string spawnable_type_name)
    {
        // Spawners are placed only when exactly one tile is selected.
        if(this.selection.HasSelection && this.selection.TileCount == 1)
        {
            SpawnableType type = (SpawnableType)System.Enum.Parse(typeof(SpawnableType), spawnable_type_name);

            SpawnSingle single = new SpawnSingle(type, this.selection.Min);
            this.setPiece.Room.AddSpawner(single);

            SpawnablePrefabBase spawnable_prefab = SpawnableManager.Instance.GetSpawnablePrefab(type);

            // The spawner is stored even when the prefab has no editor icon; such a spawner simply
            // gets no proxy in the scene.
            if (spawnable_prefab != null && spawnable_prefab.editorIcon != null)
            {
                this.AddSpawnerProxy(spawnable_prefab.editorIcon, spawnable_prefab.editorIconScale, single.Tile);
            }
        }
    }

    private void OnSelectItemType(string item_type_name)
    {
        // Works like OnSelectSpawnableType but adds a PickupSpawner, and the item icon is always
        // drawn at scale 1.
        if(this.selection.HasSelection && this.selection.TileCount == 1)
        {
            ItemType type = (ItemType)System.Enum.Parse(typeof(ItemType), item_type_name);

            PickupSpawner pickup_spawner = new PickupSpawner(type, this.selection.Min);
            this.setPiece.Room.AddSpawner(pickup_spawner);

            Item item = ItemManager.Instance.GetItem(type);
            if (item != null && item.icon != null)
            {
                this.AddSpawnerProxy(item.icon, 1.0f, this.selection.Min);
            }
        }
    }

    private void RemoveSpawner()
    {
        Rect rect = this.selection.SelectionRect;

        // The float selection rect is truncated to ints, so only a one by one tile selection takes
        // effect.
        if ((int)rect.width == 1 && (int)rect.height == 1)
        {
            Point tile = new Point((int)rect.min.x, (int)rect.min.y);

            GameObject proxy;
            // The proxy is destroyed only when the room reports that it removed a spawner on that
            // tile.
            if (this.setPiece.Room.RemoveSpawner(tile))
            {
                if( this.proxyTable.TryGetValue(tile, out proxy))
                {
                    this.proxyTable.Remove(tile);
                    Destroy(proxy);
                }
            }
        }
    }

    private void RemoveAllSpawners()
    {
        // The keys are copied to a list first, because removing entries from a Dictionary while
        // enumerating its Keys throws InvalidOperationException.
        var keys = this.proxyTable.Keys.ToList();

        for (int i = 0; i < keys.Count; i++)
        {
            GameObject proxy;
            // Proxies on tiles where the room removes no spawner, such as player spawn labels,
            // remain in proxyTable.
            if (this.setPiece.Room.RemoveSpawner(keys[i]))
            {
                if (this.proxyTable.TryGetValue(keys[i], out proxy))
                {
                    this.proxyTable.Remove(keys[i]);
                    Destroy(proxy);
                }
            }
        }
    }

    private void PrintTileType()
    {
        // Logs the main and the floor tile type at the selection's Min tile.
        string log = "MAIN  : " + this.setPiece.Room.GetTileType(this.selection.Min, true) + "\r\n";
                log += "FLOOR : " + this.setPiece.Room.FloorGrid.GetTileType(this.selection.Min.x, this.selection.Min.y) + "\r\n";
        Debug.Log(log);
    }

    private void AddBuilding()
    {
        // With no selection the building goes to a default Point; otherwise it goes to the lower
        // corner of the selection rect.
        this.buildingPosition = this.selection.HasSelection ? new Point((int)this.selection.SelectionRect.min.x, (int)this.selection.SelectionRect.min.y) : new Point();

        // This view stays disabled until the dialog calls LoadBuildingAtPath or DialogCancel, both
        // of which enable it again.
        DialogManager.Instance.OpenFileDialog("Add Building", "Add", this.State.GetValue<string>("load_building_directory"), this.LoadBuildingAtPath, this.DialogCancel);
        this.enabled = false;
    }

    private void LoadBuildingAtPath(string directory, string file_name)
    {
        // The chosen directory is stored so the next Add Building dialog opens there.
        this.State.SetValue<string>("load_building_directory", directory);

        string path = directory + Path.DirectorySeparatorChar + file_name;

        // The building is recorded in the room's data, which is what gets serialized, and is then
        // placed in the scene through the path and position overload.
        this.setPiece.Room.AddBuildingData(path, this.buildingPosition);
        this.AddBuilding(path, this.buildingPosition);

        this.enabled = true;
    }

    private void DialogCancel()
    {
        this.enabled = true;
    }

    /// <summary>
    /// Removes every DETAIL SpawnSingle from the room's spawner list in place. Only the list
    /// changes; proxies in proxyTable are left as they are.
    /// </summary>
    private void ClearDetail()
    {
        List<ISpawner> spawner_table = this.setPiece.Room.SpawnerTable;

        for(int i = 0; i < spawner_table.Count; i++)
        {
            SpawnSingle single_spawner = spawner_table[i] as SpawnSingle;

            if(single_spawner != null && single_spawner.Type == SpawnableType.DETAIL)
            {
                spawner_table.RemoveAt(i);
                // Stepping i back makes the loop check the entry that shifted into slot i. If
                // entries 0 and 1 are both DETAIL, removing 0 sets i to -1, the increment brings
                // it to 0, and the former entry 1 is checked next.
                i--;
            }
        }
    }

    // Set Piece

    private void ToggleSetPiece()
    {
        // Uses the same tileset choice as VisualizeRoom; when its prefab is not a SetPieceTileset
        // the button does nothing.
        SetPieceTileset set_piece_tileset = this.GetRoomTileset(this.setPiece.Room).Prefab as SetPieceTileset;

        if (set_piece_tileset == null)
        {
            return;
        }

        if (set_piece_tileset.SetPieceInstance == null)
        {
            set_piece_tileset.InstantiateSetPiece();
        }
        else
        {
            set_piece_tileset.DestroySetPiece();
        }
    }

    // EditorView Implementation

    public override void Activate(Grid grid)
    {
        // Takes the grid this view draws into, turns its colliders on and redraws at once if a set
        // piece already exists.
        this.grid = grid;
        this.grid.NoCollider = false;

        this.Visualize(); 
    }

    public override void Deactivate()
    {
        // Clear runs before grid is dropped, because it calls grid.DestroyGrid.
        this.Clear();
        this.grid = null;
    }

    public override Level GetLevelInstance()
    {
        // This view builds rooms only, so callers that ask for a level receive null.
        return null;
    }

    public override Room GetRoomInstance()
    {
        // Runtime destructibles are attached only when they were not pre-generated and the runtime
        // toggle is on; any other case sets GridGenerator to null.
        if(this.preGenerateDestructibles.isOn == false && this.generateDestructibles.isOn)
        {
            this.setPiece.GridGenerator = new GridGenerator(false, true, this.destructibleSpawnChanceRange.GetRange());
        }
        else
        {
            this.setPiece.GridGenerator = null;
        }

        Room room_instance = this.setPiece.InstantiateRoom();

        // The secret flag is set on the new instance only; Serialize is what writes it into the
        // set piece.
        room_instance.ItIsSecretRoom = this.itIsSecret.isOn;

        return room_instance;
    }

    public override void Deserialize(string json)
    {
        JSONReader reader = new JSONReader();

        if(this.setPiece != null)
        {
            this.setPiece.Room.ClearGeneration(true);
            this.setPiece = null;
        }

        JSONSerializableBase<RoomTechnique> set_piece_base = reader.Deserialize<JSONSerializableBase<RoomTechnique>>(json);
        // The cast throws InvalidCastException when the JSON holds a RoomTechnique that is not a
        // RoomSetPiece.
        this.setPiece = (RoomSetPiece)set_piece_base.Instance;

        this.VisualizeRoom(this.setPiece.Room, false);

        // Recovers the area size from the room size with integer division. A room 19 wide with
        // padding 1 gives (19 - 2) / 2 + 1 = 8 + 1 = 9.
        this.inputWidth.text = ((this.setPiece.Room.Width - (this.setPiece.Room.Padding * 2)) / 2 + 1).ToString();
        this.inputHeight.text = ((this.setPiece.Room.Height - (this.setPiece.Room.Padding * 2)) / 2 + 1).ToString();
        this.inputPadding.text = this.setPiece.Room.Padding.ToString();
        this.generateDestructibles.isOn = this.setPiece.GenerateDestructibles;

        // A set piece that generates destructibles at runtime cannot also pre-generate them, so
        // that toggle is switched off before the runtime toggle's visibility is set.
        if (this.setPiece.GenerateDestructibles)
        {
            this.preGenerateDestructibles.isOn = false;
        }

        this.destructibleSpawnChanceRange.SetRange(this.setPiece.DestructibleSpawnChanceRange);
        this.generateDestructibles.gameObject.SetActive(!this.preGenerateDestructibles.isOn);
    }

    public override string Serialize()
    {
        if(this.preGenerateDestructibles.isOn == false && this.generateDestructibles.isOn)
        {
            this.setPiece.GridGenerator = new GridGenerator(false, true, this.destructibleSpawnChanceRange.GetRange());
        }
        else
        {
            this.setPiece.GridGenerator = null;
        }

        // The secret and intro toggles are copied into the room here, so they reach the JSON even
        // when the user did not change them through a handler.
        this.setPiece.Room.ItIsSecretRoom = this.itIsSecret.isOn;
        this.setPiece.Room.ItIsIntro = this.itIsIntro.isOn;

        RoomAnomalie anomalie = this.RoomHasAnomalie(this.setPiece.Room, this.setPiece.Path);

        // FLOOR anomalies are only logged by RoomHasAnomalie and do not block saving; only MAIN
        // reaches the exception.
        if (anomalie != RoomAnomalie.MAIN)
        {
            JSONSerializableBase<RoomTechnique> set_piece_base = new JSONSerializableBase<RoomTechnique>(this.setPiece);
            JSONWriter writer = new JSONWriter(false);
            writer.Serialize(set_piece_base);

            return writer.Text;
        }

        throw new System.Exception("Room might have game breaking anomalies, unable to serialize");
    }

    // IMPLEMENTATION METHODS

    private void Visualize()
    {
        // Clears the scene and rebuilds it from the room's data: the grid, player spawn labels
        // numbered from 1, the buildings, one proxy for each SpawnSingle or PickupSpawner (other
        // spawner types are skipped), the flag toggles and the selector's grid size.
        if(this.setPiece != null && this.grid != null)
        {
            this.Clear();

            this.grid.UpdateGrid(this.setPiece.Room, true);
            // Centres the camera above the room at height 20; an 18 by 14 room puts it at (9, 20,
            // 7).
            Camera.main.transform.position = new Vector3(this.setPiece.Room.Width / 2.0f, 20.0f, this.setPiece.Room.Height / 2.0f);

            // PLAYER SPAWNS

            if (this.setPiece.Room.PlayerSpawnPointTable != null)
                for (int i = 0; i < this.setPiece.Room.PlayerSpawnPointTable.Count; i++)
                    this.AddPlayerSpawnProxy(this.setPiece.Room.PlayerSpawnPointTable[i], i + 1);

            // BUILDINGS

            List<Room.BuildingData> building_data_table = this.setPiece.Room.BuildingDataTable;
            if (building_data_table != null)
                for (int i = 0; i < building_data_table.Count; i++)
                {
                    Room.BuildingData building_data = building_data_table[i];
                    this.AddBuilding(building_data.path, building_data.position);
                }

            // SPAWN TABLE

            if (this.setPiece.Room.SpawnerTable != null)
                for (int i = 0; i < this.setPiece.Room.SpawnerTable.Count; i++)
                {
                    SpawnSingle single = this.setPiece.Room.SpawnerTable[i] as SpawnSingle;
                    if (single == null)
                    {
                        PickupSpawner pickup_spawner = this.setPiece.Room.SpawnerTable[i] as PickupSpawner;

                        if (pickup_spawner != null)
                        {
                            this.AddSpawnerProxy(ItemManager.Instance.GetItem(pickup_spawner.Type).icon, 1.0f, pickup_spawner.Tile);
                        }
                    }
                    else
                    {
                        this.AddSpawnerProxy(SpawnableManager.Instance.GetSpawnablePrefab(single.Type).editorIcon, SpawnableManager.Instance.GetSpawnablePrefab(single.Type).editorIconScale, single.Tile);
                    }
                }

            // CHECKBOXES

            this.itLocks.isOn = this.setPiece.Room.ItLocks;
            // Setting isOn fires a toggle's listener when the value changes. OnToggleBossRoom then
            // writes the same flag back and also hides the set piece button.
            this.itIsBossRoom.isOn = this.setPiece.Room.ItIsBossRoom;
            this.itIsSecret.isOn = this.setPiece.Room.ItIsSecretRoom;
            this.itIsIntro.isOn = this.setPiece.Room.ItIsIntro;

            // The selector is resized to the room so that selections stay inside its tiles.
            this.selection.UpdateGrid(this.setPiece.Room.Width, this.setPiece.Room.Height);
        }
    }

    private void Clear()
    {
        // Clears the room's generation and destroys every proxy, building and grid object; the
        // tables are emptied but kept for reuse.
        if(this.setPiece != null)
        {
            this.setPiece.Room.ClearGeneration(true);
        }

        if (this.proxyTable != null)
        {
            foreach(GameObject proxy in this.proxyTable.Values)
            {
                Destroy(proxy);
            }

            this.proxyTable.Clear();
        }

        if (this.buildingTable != null)
        {
            foreach (BuildingInteractable building in this.buildingTable)
            {
                // Building objects may already be destroyed, and Unity reports destroyed objects
                // as null, so those entries are skipped.
                if (building != null)
                    Destroy(building.gameObject);
            }

            this.buildingTable.Clear();
        }

        if (this.grid != null)
        {
            this.grid.DestroyGrid();
        }
    }

    private void AddBuilding(string path, Point position)
    {
        // Only the first storey, StoreyTable[0], is built as a mesh. The grid point's y becomes
        // the world z, at height 0.
        StoreyedBuilding building = BuildingFactory.Instance.Load(path);
        BuildingInteractable building_instance = BuildingFactory.Instance.GenerateStoreyFloor(building.StoreyTable[0], true).AddComponent<BuildingInteractable>();

        building_instance.Initialize(building, this.selection);
        building_instance.transform.position = new Vector3(position.x, 0.0f, position.y);

        if(this.buildingTable == null)
        {
            this.buildingTable = new List<BuildingInteractable>();
        }

        this.buildingTable.Add(building_instance);
    }

    private void AddPlayerSpawnProxy(Point tile, int count)
    {
        // A new random colour is picked on each call, so labels change colour every time the room
        // is redrawn.
        Color color = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));
        string name = "P" + count;

        this.AddProxy(this.GetTextProxy(tile, name, color), tile);
    }

    private void ClearPlayerSpawns()
    {
        // Proxies are removed before the list is cleared, because their keys come from the spawn
        // points in that list.
        if (this.setPiece.Room.PlayerSpawnPointTable == null)
            return;

        if (this.proxyTable != null)
        {
            GameObject proxy;
            foreach (Point spawn_point in this.setPiece.Room.PlayerSpawnPointTable)
            {
                if (this.proxyTable.TryGetValue(spawn_point, out proxy))
                {
                    this.proxyTable.Remove(spawn_point);
                    Destroy(proxy);
                }
            }
        }

        this.setPiece.Room.PlayerSpawnPointTable.Clear();
    }

    private GameObject GetTextProxy(Point tile, string text, Color text_color)
    {
        GameObject text_object = new GameObject();

        TextMesh text_mesh = text_object.AddComponent<TextMesh>();
        // Uses Unity's built-in Arial font; the renderer takes the font's material so that the
        // glyphs are drawn.
        text_mesh.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
        text_mesh.fontStyle = FontStyle.Bold;
        text_mesh.GetComponent<Renderer>().material = text_mesh.font.material;

        text_mesh.characterSize = 0.75f;
        text_mesh.color = text_color;
        text_mesh.text = text;
        text_mesh.anchor = TextAnchor.MiddleCenter;
        text_mesh.alignment = TextAlignment.Center;
        // The label floats 3 units above the tile, higher than sprite proxies at 2, and is turned
        // 90 degrees about x so it lies flat and can be read from above.
        text_mesh.transform.position = new Vector3(tile.x, 3.00f, tile.y);
        text_mesh.transform.Rotate(Vector3.right, 90.0f);

        return text_object;
    }

    private void AddSpawnerProxy(Sprite icon, float icon_scale, Point tile)
    {
        // A null icon adds nothing, so no proxy is recorded for that tile.
        if (icon != null)
        {
            SpriteRenderer spawner_proxy = new GameObject().AddComponent<SpriteRenderer>();
            spawner_proxy.sprite = icon;

            Transform t = spawner_proxy.transform;

            t.position = new Vector3(tile.x, 2.0f, tile.y - 0.5f);
            t.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
            
            // A scale of 0 counts as unset and becomes 1.5; the z scale is 0 because the sprite is
            // flat.
            if (icon_scale == 0.0f)
                icon_scale = 1.5f;

            t.localScale = new Vector3(icon_scale, icon_scale, 0.0f);

            this.AddProxy(spawner_proxy.gameObject, tile);
        }
    }

    private void AddProxy(GameObject proxy, Point tile)
    {
        if (this.proxyTable == null)
        {
            this.proxyTable = new Dictionary<Point, GameObject>();
        }

        // Only one proxy per tile is kept in the table. A later proxy for the same tile is
        // parented to it, so it is destroyed with it.
        if (this.proxyTable.ContainsKey(tile) == false)
        {
            this.proxyTable.Add(tile, proxy);
        }
        else
        {
            proxy.transform.SetParent(this.proxyTable[tile].transform, true);
        }
    }

    // CHECKBOX METHODS

    private void OnToggleItLocks(bool is_on)
    {
        // Writes straight into the current room, so a set piece has to exist.
        this.setPiece.Room.ItLocks = is_on;
    }

    private void OnToggleBossRoom(bool is_on)
    {
        this.setPiece.Room.ItIsBossRoom = is_on;
        // The set piece button is hidden whichever value the toggle takes.
        this.buttonToggleSetPiece.gameObject.SetActive(false);
    }

    // SEARCH METHODS

    private void OnSearchForAnomalies()
    {
        // If the room is empty, we want to search the directory for room files
        if (this.setPiece == null)
        {
            // The dialog is made from the level editor's FileDialog prefab, opens at the process's
            // working directory, and is centred under the editor's parent; this view stays
            // disabled while it is open.
            FileDialog dialog = Object.Instantiate<FileDialog>(LevelManager.Instance.Editor.fileDialog);
            this.enabled = false;

            dialog.Initialize("Select Search Directory", "Search", Directory.GetCurrentDirectory(), null, this.OnSearchDirectory, this.OnSearchCancel);
            dialog.transform.SetParent(LevelManager.Instance.Editor.transform.parent, false);
            dialog.transform.localPosition = new Vector2();
        }
        else // Otherwise we search the active room
        {
            RoomAnomalie anomalie = this.RoomHasAnomalie(this.setPiece.Room, this.setPiece.Room.Path);

            // Only the clean result is logged here; RoomHasAnomalie already logs both kinds of
            // anomaly.
            if (anomalie == RoomAnomalie.NONE)
            {
                Debug.Log("No anomalies detected");
            }
        }
    }

    private void OnSearchCancel()
    {
        this.enabled = true;
    }

    private void OnSearchDirectory(string directory, string filename)
    {
        List<string> path_table = new List<string>();
        
        // A null file name means only a directory was chosen, so every JSON file below it is
        // checked.
        if(filename == null)
        {
            // Search the root directory for any .json file
            this.SearchDirectory(directory, path_table);
        }
        else
        {
            this.FileHasAnomalie(directory + "/" + filename, path_table);
        }
    }

    /// <summary>
    /// Depth first: the JSON files in a directory are checked, then each subdirectory is searched
    /// the same way.
    /// </summary>
    private void SearchDirectory(string directory, List<string> path_table)
    {
        // First check all the file names to see if they are .json
        foreach (string file_path in Directory.GetFiles(directory, "*.json"))
        {
            this.FileHasAnomalie(file_path, path_table);
        }

        // Search any subdirectories
        foreach (string directory_path in Directory.GetDirectories(directory))
        {
            this.SearchDirectory(directory_path, path_table);
        }
    }

    private void FileHasAnomalie(string file_path, List<string> path_table)
    {
        // Load the technique from a json file, try to instantiate the room

        Room room = null;

        // Load and instantiation errors are caught and logged as warnings, so one bad file does
        // not stop a directory search.
        try
        {
            room = RoomTechnique.Load(file_path, null).InstantiateRoom();
        }
        catch(System.Exception exception)
        {
            Debug.LogWarning("Unable to open room @ " + file_path + " -> " + exception.Message);
        }

        if (room == null)
            return;

        // Check if the room has an anomaly

        this.RoomHasAnomalie(room, file_path);
    }

    /// <summary>
    /// Scans every tile row by row. The first passable tile that has a NONE tile in its
    /// neighbourhood ends the scan with MAIN. Bad water tiles are collected over the whole room and
    /// give FLOOR only when no MAIN was found.
    /// </summary>
    private RoomAnomalie RoomHasAnomalie(Room room, string path)
    {
        List<Point> anomalie_table = new List<Point>();

        for(int row = 0; row < room.Height; row++)
        {
            for(int column = 0; column < room.Width; column++)
            {
                // We want to check all the neighbours if the tile is passable

                switch (room.GetTileType(column, row))
                {
                    // NONE and WALL count as impassable, and every other tile type has its
                    // neighbourhood checked.
                    case TileType.NONE:
                    case TileType.WALL:
                        break;
                    default:
                        // Walks both dimensions of whatever array GetTileNeighborhood returns, so
                        // its size is not fixed here.
                        TileType[,] neighbours = room.GetTileNeighborhood(column, row);

                        for(int n_row = 0; n_row < neighbours.GetLength(0); n_row++)
                        {
                            for(int n_column = 0; n_column < neighbours.GetLength(1); n_column++)
                            {
                                if (neighbours[n_row, n_column] == TileType.NONE)
                                {
                                    Debug.LogError("Anomalie detected on tile[" + column + ", " + row + "] in file: " + path);
                                    return RoomAnomalie.MAIN;
                                }
                            }
                        }
                        break;
                }

                // Check if water tiles are blocked by a blocked tile or building
                if(room.FloorGrid.GetTileType(column, row) == TileType.FLOOR_TILE_WATER)
                {
                    // Runs for every tile, whatever the main tile type is; water is accepted only
                    // under BLOCKED or BUILDING tiles.
                    switch(room.GetTileType(column, row))
                    {
                        case TileType.BLOCKED:
                        case TileType.BUILDING:
                            break;
                        default:
                            anomalie_table.Add(new Point(column, row));
                            break;
                    }
                }
            }
        }

        if(anomalie_table.Count > 0)
        {
            // With three bad water tiles this logs "3floor anomalies detected in file:" followed
            // by the path, then returns FLOOR.
            Debug.LogWarning(anomalie_table.Count + "floor anomalies detected in file:" + path);
            return RoomAnomalie.FLOOR;
        }

        return RoomAnomalie.NONE;
    }

    /// <summary>
    /// Gives the same tileset choice as VisualizeRoom, intro over boss room over default, but
    /// without changing visualizationTileset.
    /// </summary>
    private TilesetResource GetRoomTileset(Room room)
    {
        if (room.ItIsIntro)
        {
            return RuntimeEditorManager.Instance.EnvironmentTileset.introTileset;
        }
        else if (room.ItIsBossRoom)
        {
            return RuntimeEditorManager.Instance.EnvironmentTileset.bossRoomTileset;
        }
        else
        {
            return RuntimeEditorManager.Instance.EnvironmentTileset.defaultTileset;
        }
    }
}
