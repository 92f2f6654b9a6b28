/*
 * Loads a room set piece from a JSON file, builds its tiles with a tileset chosen by room kind,
 * and runs a procedural enemy spawner fed by the enemy presets listed in the UI. Visualize redraws
 * the room on the grid given by Activate and places markers: coloured P1, P2 labels for player
 * spawn points and sprite icons for spawners. Markers are stored in a table keyed by tile, and
 * Clear and Deactivate destroy them along with the generated room and grid. Serialize and
 * Deserialize move the preset list to and from JSON, rebuilding the UI list on load.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Utility.JSON;
using Utility.Memory;

public class EnemySpawnEditor : EditorView {
    public Button btnOpenRoom;
    public Button btnGenerateEnemies;
    public Button btnAddPreset;
    public UIList presetList;
    public UIEnemyPreset presetPrefab;
    public UIFileSelector enemyPresetSelector;

    private RoomSetPiece setPiece;
    private Grid grid;
    /// <summary>
    /// Only the first marker placed on a tile is a key here; later ones on that tile become its
    /// children.
    /// </summary>
    private Dictionary<Point, GameObject> proxyTable;
    private ProceduralEnemySpawner enemySpawner;
    private List<BuildingInteractable> buildingTable;
    private TilesetResource visualizationTileset;
    private ListEnemyPreset enemyPresets;
    /// <summary>
    /// Set from the tileset name when a room is visualized; names outside the four listed keep the
    /// previous value.
    /// </summary>
    private int level;
    /// <summary>
    /// Set once a set piece has loaded; re-enabling the view then switches the spawner's
    /// visualization again.
    /// </summary>
    private bool roomLoaded;

    /// <summary>
    /// Listeners are added on enable and removed on disable, so each click is handled once even
    /// after the view is hidden and shown again.
    /// </summary>
    private void OnEnable() {
        this.btnOpenRoom.onClick.AddListener(OpenRoom);
        this.btnGenerateEnemies.onClick.AddListener(GenerateEnemies);
        this.btnAddPreset.onClick.AddListener(AddPreset);
        if(this.roomLoaded) {
            this.enemySpawner.ToggleVisualization(null);
        }
    }

    private void OnDisable() {
        this.btnOpenRoom.onClick.RemoveListener(OpenRoom);
        this.btnGenerateEnemies.onClick.RemoveListener(GenerateEnemies);
        this.btnAddPreset.onClick.RemoveListener(AddPreset);
    }

    private void OpenRoom() {
        // The file picker calls OpenRoomAtPath with the chosen directory and file name.
        RuntimeEditor.Instance.SelectFile("Open Room", "Open", null, null, OpenRoomAtPath);
    }

    private void AddPreset() {
        // Button listeners take no arguments, so the button adds a blank preset row.
        AddPreset(null);
    }

    /// <summary>
    /// Each row is a copy of the prefab, activated and then filled from the preset, or left blank
    /// when the preset is null.
    /// </summary>
    private void AddPreset(EnemyPreset enemy_preset) {
        UIEnemyPreset preset = GameObject.Instantiate<UIEnemyPreset>(this.presetPrefab);
        preset.gameObject.SetActive(true);
        preset.Initialize(enemy_preset);
        this.presetList.AddItem(preset);
    }

    private void GenerateEnemies() {
        // Does nothing until a set piece has been loaded.
        if(this.setPiece == null) {
            return;
        }

        GenerateEnemies(this.setPiece.Room);
        Visualize();
    }

    private void GenerateEnemies(Room room) {
        // The old spawner's visualization is turned off before a new spawner replaces it, built
        // from the presets currently in the UI list.
        if(this.enemySpawner != null) {
            this.enemySpawner.DisableVisualization();
        }
        this.enemySpawner = new ProceduralEnemySpawner(this.GeneratePresets());
        this.enemySpawner.Initialize(room);
        this.enemySpawner.ToggleVisualization(null);
    }

    #region File loading.
    private void OpenRoomAtPath(string directory, string file_name) {
        string path = directory + Path.DirectorySeparatorChar + file_name;
        JSONReader reader = new JSONReader();
        // Any earlier room's generated content is cleared and the reference dropped before
        // loading, so a file that does not hold a set piece leaves no room loaded.
        if(this.setPiece != null) {
            this.setPiece.Room.ClearGeneration(true);
            this.setPiece = null;
        }
        JSONSerializableBase<RoomTechnique> serializableSetPiece = reader.Deserialize<JSONSerializableBase<RoomTechnique>>(File.ReadAllText(System.IO.Path.GetFullPath(path)));
        // A technique that is not a RoomSetPiece ends the load with no room shown and roomLoaded
        // unchanged.
        this.setPiece = (serializableSetPiece.Instance as RoomSetPiece);
        if(this.setPiece == null) {
            return;
        }
        // The room was just read from disk, so there is no earlier generation to clear.
        this.VisualizeRoom(this.setPiece.Room, false);
        this.roomLoaded = true;
    }
    #endregion

    public override string Serialize() {
        // Presets are read from the current UI rows, not from the list last loaded by Deserialize.
        JSONSerializableBase<ListEnemyPreset> serializablePresets = new JSONSerializableBase<ListEnemyPreset>(this.GeneratePresets());
        JSONWriter writer = new JSONWriter(false);
        writer.Serialize(serializablePresets);
        return writer.Text;
    }

    public override void Deserialize(string json) {
        JSONReader reader = new JSONReader();
        JSONSerializableBase<ListEnemyPreset> listSerializable = reader.Deserialize<JSONSerializableBase<ListEnemyPreset>>(json);
        this.enemyPresets = listSerializable.Instance;

        // Existing rows are removed first, so loading replaces the list rather than appending to
        // it.
        this.presetList.Clear();
        foreach(EnemyPreset preset in this.enemyPresets.EnemyPreset) {
            this.AddPreset(preset);
        }
    }

    private ListEnemyPreset GeneratePresets() {
        ListEnemyPreset listPreset = new ListEnemyPreset();
        // Rows whose component or preset cannot be read are skipped, so the result can be shorter
        // than the UI list.
        if(this.presetList.IsEmpty) {
            return listPreset;
        }

        UIEnemyPreset uiPreset;
        EnemyPreset preset;
        foreach(UIList.UIListItem item in this.presetList.ItemTable) {
            if(item.TryGetComponentFromItem<UIEnemyPreset>(out uiPreset)) {
                if(uiPreset.TryGetEnemyPreset(out preset)) {
                    listPreset.EnemyPreset.Add(preset);
                }
            }
        }
        return listPreset;
    }

    #region Visualization.
    private void VisualizeRoom(Room room, bool clear_generation = true) {
        if(clear_generation) {
            room.ClearGeneration(true);
        }
        // Before the tileset is switched, a loaded set-piece tileset has its spawned set piece
        // destroyed.
        if(this.visualizationTileset != null && (!this.visualizationTileset.IsEmpty && this.visualizationTileset.IsLoaded)) {
            SetPieceTileset setPieceTileset = this.visualizationTileset.Prefab as SetPieceTileset;
            if(setPieceTileset != null) {
                setPieceTileset.DestroySetPiece();
            }
        }


        // Intro rooms take the intro tileset first, then boss rooms their own, and every other
        // room the default.
        if(room.ItIsIntro) {
            this.visualizationTileset = RuntimeEditorManager.Instance.EnvironmentTileset.introTileset;
        }
        else if(this.setPiece.Room.ItIsBossRoom) {
            this.visualizationTileset = RuntimeEditorManager.Instance.EnvironmentTileset.bossRoomTileset;
        }
        else {
            this.visualizationTileset = RuntimeEditorManager.Instance.EnvironmentTileset.defaultTileset;
        }
        room.Initialize(this.visualizationTileset);

        // Spawning runs after the room is initialized with its tileset, and GenerateEnemies itself
        // redraws through Visualize.
        this.GenerateEnemies();

        switch(this.visualizationTileset.name) {
            case "RanchTileset":
                this.level = 1;
                break;
            case "DesertTileset":
                this.level = 2;
                break;
            case "ForestTileset":
                this.level = 3;
                break;
            case "SnowTileset":
                this.level = 4;
                break;
        }

        Visualize();
    }

    private void Visualize() {
        // Needs both a loaded set piece and a grid from Activate; otherwise nothing is drawn.
        if(setPiece != null && this.grid != null) {
            this.Clear();

            grid.UpdateGrid(this.setPiece.Room, true);
            // The camera sits 20 units up over the room's centre: a 10 by 6 room puts it at (5,
            // 20, 3).
            Camera.main.transform.position = new Vector3(setPiece.Room.Width / 2f, 20, setPiece.Room.Height / 2f);

            if(this.setPiece.Room.PlayerSpawnPointTable != null) {
                for(int i = 0; i < this.setPiece.Room.PlayerSpawnPointTable.Count; i++) {
                    // Labels are numbered from 1, so the first spawn point shows P1.
                    this.AddPlayerSpawnProxy(this.setPiece.Room.PlayerSpawnPointTable[i], i + 1);
                }
            }

            if(this.setPiece.Room.SpawnerTable != null) {
                for(int i = 0; i < this.setPiece.Room.SpawnerTable.Count; i++) {
                    // Single spawners use their spawnable prefab's editor icon and scale, pickup
                    // spawners use the item icon at scale 1, and other spawner kinds get no
                    // marker.
                    SpawnSingle spawnSingle = this.setPiece.Room.SpawnerTable[i] as SpawnSingle;

                    if(spawnSingle != null) {
                        AddSpawnerProxy(
                            SpawnableManager.Instance.GetSpawnablePrefab(spawnSingle.Type).editorIcon,
                            SpawnableManager.Instance.GetSpawnablePrefab(spawnSingle.Type).editorIconScale,
                            spawnSingle.Tile);
                    }
                    else {
                        PickupSpawner pickupSpawner = this.setPiece.Room.SpawnerTable[i] as PickupSpawner;
                        if(pickupSpawner != null) {
                            AddSpawnerProxy(
                            ItemManager.Instance.GetItem(pickupSpawner.Type).icon,
                            1f,
                            pickupSpawner.Tile);
                        }
                    }
                }
            }
        }
    }

    private void AddPlayerSpawnProxy(Point tile, int count) {
        Color color = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
        string text = "P" + count;
        AddProxy(GetTextProxy(tile, text, color), tile);
    }

    private void AddSpawnerProxy(Sprite icon, float icon_scale, Point tile) {
        // A null icon adds no marker.
        if(icon != null) {
            SpriteRenderer renderer = new GameObject().AddComponent<SpriteRenderer>();
            renderer.sprite = icon;
            Transform transform = renderer.transform;
            // The icon floats at height 2, half a tile toward negative z, and the 90 degree x
            // rotation lays it flat facing up.
            transform.position = new Vector3(tile.x, 2, tile.y - 0.5f);
            transform.rotation = Quaternion.Euler(90, 0, 0);
            // A scale of zero falls back to 1.5; the z scale stays 0 because the sprite is flat.
            if(icon_scale == 0) {
                icon_scale = 1.5f;
            }
            transform.localScale = new Vector3(icon_scale, icon_scale, 0);
            AddProxy(renderer.gameObject, tile);
        }
    }

    private void AddProxy(GameObject proxy, Point tile) {
        if(this.proxyTable == null) {
            this.proxyTable = new Dictionary<Point, GameObject>();
        }
        // Keyed by tile, so only the first marker placed on a tile is recorded; later ones are
        // parented to it so they are destroyed with it.
        if(!this.proxyTable.ContainsKey(tile)) {
            this.proxyTable.Add(tile, proxy);
        }
        else {
            // Passing true keeps the marker's world position while it is parented to the first
            // marker on the tile.
            proxy.transform.SetParent(this.proxyTable[tile].transform, true);
        }
    }

    private GameObject GetTextProxy(Point tile, string text, Color text_color) {
        GameObject proxy = new GameObject();
        TextMesh textMesh = proxy.AddComponent<TextMesh>();
        // The renderer uses the font's own material so the glyphs draw; the label sits at height
        // 3, above spawner icons at 2, and is rotated to face up.
        textMesh.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        textMesh.fontStyle = FontStyle.Bold;
        textMesh.GetComponent<Renderer>().material = textMesh.font.material;
        textMesh.characterSize = 0.75f;
        textMesh.color = text_color;
        textMesh.text = text;
        textMesh.anchor = TextAnchor.MiddleCenter;
        textMesh.alignment = TextAlignment.Center;
        textMesh.transform.position = new Vector3(tile.x, 3, tile.y);
        textMesh.transform.Rotate(Vector3.right, 90f);
        return proxy;
    }
    #endregion

    /// <summary>
    /// Tears down in order: the room's generated content, markers, buildings, then the grid's
    /// objects.
    /// </summary>
    private void Clear() {
        if(this.setPiece != null) this.setPiece.Room.ClearGeneration(true);
        if(this.proxyTable != null) {
            foreach(GameObject obj in this.proxyTable.Values) {
                Destroy(obj);
            }
            this.proxyTable.Clear();
        }
        if(this.buildingTable != null) {
            foreach(BuildingInteractable building in this.buildingTable) {
                if(building != null) Destroy(building.gameObject);
            }
            this.buildingTable.Clear();
        }
        if(this.grid != null) this.grid.DestroyGrid(true);
    }

    /// <summary>
    /// Colliders are turned on for the grid, then the current room is redrawn onto it.
    /// </summary>
    public override void Activate(Grid grid) {
        this.grid = grid;
        this.grid.NoCollider = false;
        Visualize();
    }

    public override void Deactivate() {
        this.Clear();
        // Without a grid, Visualize draws nothing until the next Activate.
        this.grid = null;
    }

    public void clearSpawnsProxy() {
        foreach(GameObject obj in this.proxyTable.Values) {
            Destroy(obj);
        }
        this.proxyTable.Clear();
    }

    public override Level GetLevelInstance() {
        return null;
    }

    public override Room GetRoomInstance() {
        if(this.setPiece == null) {
            return null;
        }
        // Null until a set piece is loaded; otherwise a room instantiated from the set piece.
        return this.setPiece.InstantiateRoom();
    }
}
