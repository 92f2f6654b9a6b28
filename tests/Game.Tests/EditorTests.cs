/*
 * Drives the runtime editor end to end through xUnit facts. Each fact builds its views on inactive
 * objects and fills their widget fields by reflection, then assembles a canvas holding the editor
 * and its view container. It advances frames through Headless and clicks menu, dialog and view
 * buttons as a user would. Save As and Open go through a dialog copied from one shared prefab, so
 * most facts save into tempFolder, change the view, reopen the file and compare the view's
 * serialization with the saved text. Exceptions that Unity logs are collected from construction
 * until Dispose, which also removes the scene-loaded handler that CreateEditor registers to
 * populate the Editor and Game scenes. The cheat-code and room-loader facts set up the game
 * managers directly instead of the editor.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UI.Dialog;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The runtime editor as its scene holds it: a canvas with the editor, its menu bar, a view
    /// container and the views, their inspector fields filled with widgets from UIComponentFactory.
    /// </summary>
    public class EditorTests : EngineTest
    {
        /// <summary>
        /// Created on the first CreateEditor call and reused by later calls through the ??
        /// operator; OpenedDialog compares by reference to tell the editor's copy from this object.
        /// </summary>
        private FileDialog fileDialogPrefab;
        /// <summary>
        /// Kept in a field so that Dispose removes the same delegate instance that CreateEditor
        /// added to SceneManager.sceneLoaded.
        /// </summary>
        private UnityEngine.Events.UnityAction<Scene, LoadSceneMode> editorSceneBuilder;

        /// <summary>
        /// Each entry is an exception's message and stack trace joined by a newline; several facts
        /// assert it is empty to catch errors that Unity reports through its log instead of
        /// throwing into the test.
        /// </summary>
        private readonly System.Collections.Generic.List<string> exceptions = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Stored so that Dispose can remove the exact delegate that the constructor subscribed.
        /// </summary>
        private readonly Application.LogCallback onLog;

        public EditorTests()
        {
            // Only LogType.Exception entries are kept; errors, warnings and plain logs are
            // ignored. The F5 in the building fact, for example, adds one entry whose text
            // contains NotSupportedException.
            onLog = (message, stack_trace, type) => { if (type == LogType.Exception) exceptions.Add(message + "\n" + stack_trace); };
            // Subscribed in the constructor, so exceptions raised while a fact builds its scene
            // are collected too.
            Application.logMessageReceived += onLog;
        }

        public override void Dispose()
        {
            // Both handlers are removed before base.Dispose so that later facts neither add to
            // this list nor run this instance's scene builder; removing a null handler from an
            // event, when CreateEditor never ran, does nothing.
            Application.logMessageReceived -= onLog;
            SceneManager.sceneLoaded -= editorSceneBuilder;
            base.Dispose();
        }

        /// <summary>
        /// Builds a view on an inactive object, fills its null widget fields as the inspector
        /// would, then lets it wake up.
        /// </summary>
        private T CreateView<T>(string name, Action<T> inspector = null) where T : EditorView
        {
            // The object is made inactive before T is added, so T's Awake and OnEnable wait until
            // the inspector callback and FillWidgets have set its fields; SetActive(true) at the
            // end then wakes it with everything in place.
            GameObject view_object = new GameObject(name);
            view_object.SetActive(false);
            view_object.AddComponent<RectTransform>();
            // The layout group stacks the widgets that FillWidgets parents under the view.
            view_object.AddComponent<VerticalLayoutGroup>();
            T view = view_object.AddComponent<T>();
            // The callback runs before FillWidgets, and FillWidgets skips fields that are already
            // set, so values such as presetPrefab or floorEditor survive.
            if (inspector != null)
            {
                inspector(view);
            }
            FillWidgets(view);
            view_object.SetActive(true);
            return view;
        }

        private void FillWidgets(Component component)
        {
            // Does the wiring the inspector would do: each public instance field that is still
            // null receives a new widget of its declared type, parented under the component where
            // the factory takes a parent.
            UIComponentFactory factory = UIComponentFactory.Instance;
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // The cast to UnityEngine.Object uses Unity's overloaded inequality, so destroyed
                // objects also count as null. Fields of other types cast to null and continue, but
                // none of the branches below matches them, so their values are left as they are.
                if (field.GetValue(component) as UnityEngine.Object != null)
                {
                    continue;
                }
                // The match is on the exact declared type, so a field typed as a subclass or base
                // class of these widgets stays unset.
                Type type = field.FieldType;
                object widget = null;
                // Button, Toggle and Text receive the field name, the others only a parent. A
                // Slider is created on its own object at the scene root, and a UIList is added to
                // a new factory panel.
                if (type == typeof(Button)) widget = factory.InstantiateButton(field.Name, component.transform);
                else if (type == typeof(Toggle)) widget = factory.InstantiateToggle(field.Name, component.transform);
                else if (type == typeof(InputField)) widget = factory.InstantiateInputField(component.transform);
                else if (type == typeof(UIRange)) widget = factory.InstantiateRange(component.transform);
                else if (type == typeof(UIComboBox)) widget = factory.InstantiateComboBox(component.transform);
                else if (type == typeof(Image)) widget = factory.InstantiateImage(component.transform);
                else if (type == typeof(Text)) widget = factory.InstantiateText(field.Name, component.transform);
                else if (type == typeof(RectTransform) || type == typeof(Transform)) widget = factory.InstantiatePanel(component.transform);
                else if (type == typeof(Slider)) widget = new GameObject(field.Name).AddComponent<Slider>();
                else if (type == typeof(UIList)) widget = factory.InstantiatePanel(component.transform).gameObject.AddComponent<UIList>();
                else if (type == typeof(UIFileSelector))
                {
                    // The selector is built inactive so that, when it wakes, fieldPath, btnSelect
                    // and fileDialogPrefab are already set. fileDialogPrefab is whatever the field
                    // holds at this moment, which is null before the first CreateEditor call.
                    GameObject selector_object = new GameObject(field.Name);
                    selector_object.SetActive(false);
                    UIFileSelector selector = selector_object.AddComponent<UIFileSelector>();
                    selector.fieldPath = factory.InstantiateInputField(selector.transform);
                    selector.btnSelect = factory.InstantiateButton("...", selector.transform);
                    selector.fileDialogPrefab = fileDialogPrefab;
                    selector_object.SetActive(true);
                    widget = selector;
                }
                // When no branch matched, the field keeps its value.
                if (widget != null)
                {
                    field.SetValue(component, widget);
                }
            }
        }

        /// <summary>
        /// The editor scene: canvas, event system, the file dialog prefab, the view container and
        /// the editor itself. Start runs on the next frame. The Editor scene holds the grid and a
        /// camera looking down on the room; the Game scene its scene manager.
        /// </summary>
        private RuntimeEditor CreateEditor(params EditorView[] views)
        {
            // Populates each scene as it loads. The Editor scene gets a Grid and a camera tagged
            // MainCamera, so Camera.main finds it. The camera is rotated 90 degrees about x, so it
            // looks straight down at the x–z plane that PaintTiles aims at with (x, 0.5, y).
            editorSceneBuilder = (scene, mode) =>
            {
                if (scene.name == "Editor")
                {
                    new GameObject("Grid").AddComponent<Grid>();
                    Camera camera = new GameObject("Camera").AddComponent<Camera>();
                    camera.tag = "MainCamera";
                    camera.transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
                }
                else if (scene.name == "Game")
                {
                    // PlayTest depends on this setup after F5 loads the Game scene.
                    FlowTests.CreateGameScene();
                }
            };
            // Registered before the editor object exists, so a scene load started from the
            // editor's Start on a later frame is handled.
            SceneManager.sceneLoaded += editorSceneBuilder;
            Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
            // The event system makes EventSystem.current available, which the level fact needs to
            // build PointerEventData.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // The prefab is an asset and the views sit under the canvas, so the Editor scene load
            // keeps them.
            fileDialogPrefab = fileDialogPrefab ?? new GameObject("FileDialog").AddComponent<FileDialog>();
            UnityEngine.Object.DontDestroyOnLoad(fileDialogPrefab.gameObject);
            foreach (EditorView view in views)
            {
                // The editor shows the view that it activates; the view starts then.
                view.gameObject.SetActive(false);
                // With worldPositionStays false, the view takes local coordinates under the canvas
                // instead of keeping its world placement.
                view.transform.SetParent(canvas.transform, false);
            }

            GameObject container_object = new GameObject("ViewContainer");
            // ScrollRect requires a RectTransform, so adding it replaces the plain Transform,
            // which lets GetComponent<RectTransform> further down find one.
            container_object.AddComponent<ScrollRect>();
            EditorViewContainer container = container_object.AddComponent<EditorViewContainer>();
            container_object.transform.SetParent(canvas.transform, false);

            GameObject editor_object = new GameObject("RuntimeEditor");
            editor_object.transform.SetParent(canvas.transform, false);
            // The object is active, so Awake runs inside AddComponent with these fields still
            // unset; they are assigned before Start, which runs on the next frame.
            RuntimeEditor editor = editor_object.AddComponent<RuntimeEditor>();
            editor.viewPort = container_object.GetComponent<RectTransform>();
            editor.viewContainer = container;
            // The editor holds the caller's array itself. The tileset table starts empty, and
            // facts that need tiles replace it before they advance any frames.
            editor.viewTable = views;
            editor.tilesetTable = new RuntimeEditor.EnvironmentTileset[0];
            editor.fileDialog = fileDialogPrefab;
            return editor;
        }

        private static Button FindButton(string text)
        {
            // Returns the first active Button whose parent chain holds a Text with exactly this
            // label. The order of FindObjectsOfType is not specified, so when two active buttons
            // share a label, either one may come back.
            foreach (Text label in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                Button button = label.GetComponentInParent<Button>();
                if (label.text == text && button != null && button.gameObject.activeInHierarchy)
                {
                    return button;
                }
            }
            // When nothing matches, the label goes into the message, so a missing menu item fails
            // the fact with its name.
            throw new InvalidOperationException("No button " + text);
        }

        private static void ClickMenu(string menu, string item)
        {
            // No frame passes between the two clicks, so the menu's onClick has to make the item's
            // button active at once for the second FindButton to find it.
            FindButton(menu).onClick.Invoke();
            FindButton(item).onClick.Invoke();
        }

        /// <summary>
        /// The dialog that the editor opened, not the prefab it copied.
        /// </summary>
        private FileDialog OpenedDialog()
        {
            // The prefab sits on an active object, so FindObjectsOfType returns it as well and it
            // has to be excluded; the method returns null when the editor has opened no copy.
            foreach (FileDialog dialog in UnityEngine.Object.FindObjectsOfType<FileDialog>())
            {
                if (dialog != fileDialogPrefab)
                {
                    return dialog;
                }
            }
            return null;
        }

        private void ConfirmDialog(string directory, string file_name)
        {
            FileDialog dialog = OpenedDialog();
            // Fails here when the preceding click opened no dialog.
            Assert.NotNull(dialog);
            dialog.inputDirectory.text = directory;
            dialog.inputFileName.text = file_name;
            dialog.buttonOk.onClick.Invoke();
            // One frame is advanced after OK, so work the editor defers to the next frame has run
            // before the caller checks files or view state.
            Headless.Frame();
        }

        /// <summary>
        /// The procedural view's room kinds, as its inspector holds them: those of the shipped level-1 preset.
        /// </summary>
        private static void ShippedRoomData(ProceduralLevelEditor view)
        {
            // The preset is read from Resources, deserialized as a serializable wrapper of
            // LevelTechnique, and its instance is cast to LevelSetPiece; the cast throws if the
            // preset holds another technique.
            string preset = Resources.Load<TextAsset>("Levels/level1/presets/level1").text;
            view.roomData = ((LevelSetPiece)new Utility.JSON.JSONReader().Deserialize<Utility.JSON.JSONSerializableBase<LevelTechnique>>(preset).Instance).roomData;
        }

        [Fact]
        public void ProceduralLevelEditorSavesItsRangesThroughTheFileDialogAndOpensThemAgain()
        {
            ProceduralLevelEditor view = CreateView<ProceduralLevelEditor>("Procedural", ShippedRoomData);
            RuntimeEditor editor = CreateEditor(view);
            // Three frames let the editor's Start run and activate the only view in its table.
            Headless.Frames(3);
            Assert.Same(view, editor.ActiveView);

            // The inputs are edited as text; after the reopen they must come back as Point(12,
            // 14).
            view.totalRange.fromInput.text = "12";
            view.totalRange.toInput.text = "14";
            view.finalLevel.isOn = true;
            ClickMenu("File", "Save As...");
            ConfirmDialog(tempFolder, "level.json");
            string path = Path.Combine(tempFolder, "level.json");
            Assert.True(File.Exists(path));
            // Saving must leave the view enabled.
            Assert.True(view.enabled);

            // Range and toggle are changed after saving, so the asserts after Open can pass only
            // if the file restored them.
            view.totalRange.SetRange(new Point(1, 1));
            view.finalLevel.isOn = false;
            ClickMenu("File", "Open");
            ConfirmDialog(tempFolder, "level.json");
            Assert.Equal(new Point(12, 14), view.totalRange.GetRangeAsPoint());
            Assert.True(view.finalLevel.isOn);

            // Generate reads the rooms of the level the view selects.
            view.generate.onClick.Invoke();
            Assert.True(view.GetLevelInstance().RoomTable.Exists(room => room.Path == "Levels/level1/rooms/start/Lvl1_start_000"));

            // The view's folders and the active view go to their settings files on destroy and
            // come back in the next editor.
            UnityEngine.Object.Destroy(editor.gameObject);
            Headless.Frame();
            Assert.True(File.Exists(Path.Combine(tempFolder, "ProceduralLevelEditor.settings")));
            // LoadState reads the settings back; GetFullPath normalizes tempFolder so that it
            // compares equal to the stored directory.
            view.LoadState();
            Assert.Equal(Path.GetFullPath(tempFolder), view.GetOpenDirectory());
        }

        /// <summary>
        /// A room file as the set piece editor writes it: one open area of the given size.
        /// </summary>
        private void WriteRoom(string path, int width, int height)
        {
            // One area generator of the given size with padding 1; the room is wrapped in a
            // RoomSetPiece and in the JSONSerializableBase<RoomTechnique> envelope before it is
            // written.
            RoomGenerator generator = new RoomGenerator();
            generator.RoomPadding = 1;
            generator.Initialize(new AreaGenerator(1, width, height));
            Utility.JSON.JSONWriter writer = new Utility.JSON.JSONWriter(false);
            writer.Serialize(new Utility.JSON.JSONSerializableBase<RoomTechnique>(new RoomSetPiece(generator.InstantiateRoom(), null)));
            // The parent directories are created first, so the write also works in a fresh folder.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, writer.Text);
        }

        [Fact]
        public void LevelEditorConnectsTwoRoomsOfTheDataFolderIntoALevel()
        {
            // The editor runs in the project folder and reads rooms from its Data folder.
            string working_directory = Directory.GetCurrentDirectory();
            // The editor resolves relative paths such as Data/rooms/b.json against the current
            // directory; the finally block restores the directory even when an assert fails.
            Directory.SetCurrentDirectory(tempFolder);
            // Set to false so room files are read from disk rather than from Resources.
            FileHelper.ItReadsFromResources = false;
            try
            {
                LevelEditor view = CreateView<LevelEditor>("Level");
                RuntimeEditor editor = CreateEditor(view);
                // Set after CreateEditor but before any frame, so the editor's Start sees the
                // ranch tileset.
                editor.tilesetTable = new RuntimeEditor.EnvironmentTileset[] { new RuntimeEditor.EnvironmentTileset { defaultTileset = new Utility.Memory.TilesetResource("Tilesets/RanchTileset") } };
                FlowTests.CreateManagers();
                Headless.Frames(3);
                WriteRoom("Data/rooms/a.json", 3, 3);
                WriteRoom("Data/rooms/b.json", 3, 3);
                // Each Load Room opens a dialog; the two confirms load a.json and then b.json.
                FindButton("Load Room").onClick.Invoke();
                ConfirmDialog(Path.Combine(tempFolder, "Data", "rooms"), "a.json");
                FindButton("Load Room").onClick.Invoke();
                ConfirmDialog(Path.Combine(tempFolder, "Data", "rooms"), "b.json");

                // Both rooms are picked, then joined on the right side of the first one.
                foreach (LevelEditor.RoomProxy proxy in UnityEngine.Object.FindObjectsOfType<LevelEditor.RoomProxy>())
                {
                    // A pointer-down on each room proxy picks it, which Connect Rooms works on.
                    proxy.OnPointerDown(new PointerEventData(EventSystem.current));
                }
                FindButton("Connect Rooms").onClick.Invoke();
                FindButton("RIGHT").onClick.Invoke();
                FindButton("Connect").onClick.Invoke();
                Headless.Frame();

                ClickMenu("File", "Save As...");
                ConfirmDialog(tempFolder, "level.json");
                string saved = File.ReadAllText(Path.Combine(tempFolder, "level.json"));
                ClickMenu("File", "Open");
                ConfirmDialog(tempFolder, "level.json");
                // After the reopen, the view serializes to exactly the saved text, so the save and
                // open cycle loses nothing.
                Assert.Equal(saved, view.Serialize());
                Level level = new Utility.JSON.JSONReader().Deserialize<Level>(saved);
                Assert.Equal(2, level.RoomTable.Count);
                // The connection is stored on the first room under RIGHT, and the path stays
                // relative to the working directory.
                Assert.Equal("Data/rooms/b.json", level.RoomTable[0].ConnectedRoomTable[CoreTaf.Location.RIGHT].Path);
                PlayTest(editor, () => editor.Level.FirstRoom);
            }
            finally
            {
                // Clears the proxies picked above so the selection does not carry over into later
                // facts.
                SelectionManager.Instance.Clear();
                Directory.SetCurrentDirectory(working_directory);
            }
        }

        [Fact]
        public void BuildingEditorAddsAShopStoreySavesAndOpensIt()
        {
            BuildingEditor view = CreateView<BuildingEditor>("Building");
            CreateEditor(view);
            FlowTests.CreateManagers();
            Headless.Frames(3);

            FindButton("Add storey").onClick.Invoke();
            // The first three UIField children, in hierarchy order, receive the storey type and
            // the values 5 and 4.
            UIField[] fields = UnityEngine.Object.FindObjectOfType<FieldDialog>().GetComponentsInChildren<UIField>();
            fields[0].SetValue(CoreTaf.StoreyType.Shop);
            fields[1].SetValue(5);
            fields[2].SetValue(4);
            // Two frames let the dialog take in the new values before Add is clicked.
            Headless.Frames(2);
            FindButton("Add").onClick.Invoke();
            Headless.Frame();

            ClickMenu("File", "Save As...");
            ConfirmDialog(tempFolder, "building.json");
            string saved = File.ReadAllText(Path.Combine(tempFolder, "building.json"));
            Assert.Contains("ShopStorey", saved);
            ClickMenu("File", "Open");
            ConfirmDialog(tempFolder, "building.json");
            Assert.Equal(saved, view.Serialize());
            // Checked before F5, so the single exception expected next is the only one in the
            // list.
            Assert.True(exceptions.Count == 0, "Exception " + string.Join("\n", exceptions));

            // The view plays nothing: F5 is refused and leaves the editor as it was, so the shipped shop's three slots hold no stock.
            Tap(KeyCode.F5);
            // Assert.Single also requires that the F5 raised no other exception.
            Assert.Contains("NotSupportedException", Assert.Single(exceptions));
            ClickMenu("File", "Open");
            ConfirmDialog(Path.Combine(Headless.ResourcesPath, "Levels", "buildings"), "shop.json");
            // The private currentStorey field is read by reflection and cast to ShopStorey; the
            // cast throws if the opened file produced another storey type.
            Item[] stock = ((ShopStorey)typeof(BuildingEditor).GetField("currentStorey", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).StockTable;
            // Assert.Equal compares arrays element by element, so the check passes only with
            // exactly three null slots.
            Assert.Equal(new Item[3], stock);
        }

        [Fact]
        public void EnemySpawnEditorGeneratesOnTheShippedRoomSavesItsPresetsAndOpensThem()
        {
            // The template stays inactive, so it works as a prefab whose UIEnemyPreset never
            // wakes; DontDestroyOnLoad keeps it across the editor's scene load.
            GameObject template = new GameObject("Preset");
            template.SetActive(false);
            UIEnemyPreset preset_prefab = template.AddComponent<UIEnemyPreset>();
            FillWidgets(preset_prefab);
            // Only bandits and wolves can be chosen, and WOLF is picked from this list below.
            preset_prefab.enemyTable = new SpawnableType[] { SpawnableType.BANDIT, SpawnableType.WOLF };
            UnityEngine.Object.DontDestroyOnLoad(template);
            EnemySpawnEditor view = CreateView<EnemySpawnEditor>("EnemySpawn", spawn_view => spawn_view.presetPrefab = preset_prefab);
            RuntimeEditor editor = CreateEditor(view);
            editor.tilesetTable = new RuntimeEditor.EnvironmentTileset[] { new RuntimeEditor.EnvironmentTileset { defaultTileset = new Utility.Memory.TilesetResource("Tilesets/RanchTileset") } };
            FlowTests.CreateManagers();
            Headless.Frames(3);

            // Two frames let the new preset row appear under presetList before it is looked up.
            view.btnAddPreset.onClick.Invoke();
            Headless.Frames(2);
            UIEnemyPreset preset = view.presetList.GetComponentInChildren<UIEnemyPreset>();
            preset.cbxSpawnableType.Select("WOLF");
            preset.fldSpawnChance.text = "40";
            preset.fldSpawnMax.text = "3";
            Headless.Frame();
            view.btnOpenRoom.onClick.Invoke();
            // The room is opened from the project's Resources folder on disk, not through
            // Resources.Load.
            ConfirmDialog(Path.Combine(Application.dataPath, "Resources", "Levels", "level1", "rooms", "standard", "small"), "Lvl1_standard_small_000.json");
            view.btnGenerateEnemies.onClick.Invoke();
            Assert.True(view.GetRoomInstance().SpawnerTable.Exists(spawner => spawner is SpawnSingle && ((SpawnSingle)spawner).Type == SpawnableType.WOLF));

            ClickMenu("File", "Save As...");
            ConfirmDialog(tempFolder, "presets.json");
            string saved = File.ReadAllText(Path.Combine(tempFolder, "presets.json"));
            Assert.Contains("WOLF", saved);
            // The list is emptied so that the reopen must rebuild exactly one preset from the
            // file.
            view.presetList.Clear();
            ClickMenu("File", "Open");
            ConfirmDialog(tempFolder, "presets.json");
            Headless.Frames(3);
            Assert.Single(view.presetList.ItemTable);
            Assert.Equal(saved, view.Serialize());
            Assert.True(exceptions.Count == 0, "Exception " + string.Join("\n", exceptions));
        }

        /// <summary>
        /// The value field of a reflection UI's row for the named field.
        /// </summary>
        private static UIField Row(BaseSerializableUI form, string field_name)
        {
            // Rows without a fieldInfo are skipped. If no row has the name, Find returns null and
            // reading uiField throws.
            return form.FieldTable.Find(field => field.fieldInfo != null && field.fieldInfo.Name == field_name).uiField;
        }

        [Fact]
        public void RoomGeneratorEditorEditsGeneratesSavesAndOpensAGenerator()
        {
            GameObject save_object = new GameObject("SaveFile");
            // The input field and the button are made before SaveFileUI is added, so they are
            // already children when that component wakes.
            UIComponentFactory.Instance.InstantiateInputField(save_object.transform);
            UIComponentFactory.Instance.InstantiateButton("Save file", save_object.transform);
            SaveFileUI save_file = save_object.AddComponent<SaveFileUI>();
            RoomGeneratorEditor view = CreateView<RoomGeneratorEditor>("RoomGenerator", generator_view =>
            {
                SerializableObjectUI form = generator_view.GetComponent<SerializableObjectUI>();
                // The private typeName and saveFileUI fields are set by reflection inside the
                // inspector callback, so the form has them before the view wakes.
                typeof(SerializableObjectUI).GetField("typeName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, "RoomGenerator");
                typeof(SerializableObjectUI).GetField("saveFileUI", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, save_file);
            });
            RuntimeEditor editor = CreateEditor(view);
            editor.tilesetTable = new RuntimeEditor.EnvironmentTileset[] { new RuntimeEditor.EnvironmentTileset { defaultTileset = new Utility.Memory.TilesetResource("Tilesets/RanchTileset") } };
            // The save panel is moved under the canvas next to the editor.
            save_object.transform.SetParent(editor.transform.parent, false);
            FlowTests.CreateManagers();
            Headless.Frames(3);

            // The form lists the generator's serialized fields; one area of 4 by 3 is added.
            SerializableObjectUI root = view.GetComponent<SerializableObjectUI>();
            Row(root, "roomPadding").SetValue(1);
            SerializableArrayUI areas = root.FieldTable.Find(field => field.fieldInfo.Name == "areaGenerator").field.GetComponent<SerializableArrayUI>();
            // The first Button under the array UI adds an element, which then shows up as
            // FieldTable[0].
            areas.GetComponentInChildren<Button>().onClick.Invoke();
            SerializableObjectUI area = areas.FieldTable[0].field.GetComponent<SerializableObjectUI>();
            // With minimum and maximum equal, the single area is always 4 wide and 3 high.
            Row(area, "amountToGenerate").SetValue(1);
            Row(area, "minimumWidth").SetValue(4);
            Row(area, "maximumWidth").SetValue(4);
            Row(area, "minimumHeight").SetValue(3);
            Row(area, "maximumHeight").SetValue(3);
            SerializableObjectUI connector = root.FieldTable.Find(field => field.fieldInfo.Name == "areaConnector").field.GetComponent<SerializableObjectUI>();
            Row(connector, "minimumIntersection").SetValue(2);
            Row(connector, "maximumIntersection").SetValue(6);
            // The third row of the grid generator's form holds an object with x and y fields, and
            // both are set to 0.
            SerializableObjectUI chance = root.FieldTable.Find(field => field.fieldInfo.Name == "gridGenerator").field.GetComponent<SerializableObjectUI>().FieldTable[2].field.GetComponent<SerializableObjectUI>();
            Row(chance, "x").SetValue(0.0f);
            Row(chance, "y").SetValue(0.0f);
            FindButton("Generate").onClick.Invoke();
            Assert.True(UnityEngine.Object.FindObjectOfType<Grid>().Room.Width > 4);

            ClickMenu("File", "Save As...");
            ConfirmDialog(tempFolder, "generator.json");
            string saved = File.ReadAllText(Path.Combine(tempFolder, "generator.json"));
            // The editor's Save As file is indented with a space after the colon, while the form's
            // own save further down has none, so each assert matches its own format.
            Assert.Contains("\"minimumWidth\": 4", saved);
            // The padding is changed after saving, so reopening must bring back 1 for the
            // serialization to match.
            Row(root, "roomPadding").SetValue(3);
            ClickMenu("File", "Open");
            ConfirmDialog(tempFolder, "generator.json");
            Assert.Equal(saved, view.Serialize());
            PlayTest(editor, () => editor.Room);

            // The form's own Save writes through the SaveFileUI, under the data folder.
            FindButton("Save").onClick.Invoke();
            // The path is made relative to Application.dataPath so that the SaveFileUI writes
            // form.json into tempFolder.
            save_object.GetComponentInChildren<InputField>().text = Path.GetRelativePath(Application.dataPath, Path.Combine(tempFolder, "form.json"));
            FindButton("Save file").onClick.Invoke();
            Assert.Contains("\"roomPadding\":1", File.ReadAllText(Path.Combine(tempFolder, "form.json")));
            // The save panel is hidden once the file has been written.
            Assert.False(save_object.activeSelf);
        }

        [Fact]
        public void RoomValidatorFindsATileCutOffFromTheExits()
        {
            RoomGenerator generator = new RoomGenerator();
            generator.RoomPadding = 1;
            // One 3 by 3 area with padding 1; every fresh room from this generator has an open
            // middle tile.
            generator.Initialize(new AreaGenerator(1, 3, 3));
            Room room = generator.InstantiateRoom();
            TextAsset asset = new TextAsset("{}");
            asset.name = "open";
            // An untouched room passes validation.
            Assert.True(new RoomValidator(asset, room).Validate());

            // A new room is made, so the walls below don't affect the one already validated.
            room = generator.InstantiateRoom();
            Point walled = new Point(room.Width / 2, room.Height / 2);
            // The middle tile is boxed in on all four sides. In a 5 by 5 room, for example, walled
            // is (2, 2) and the walls go to (2, 3), (3, 2), (2, 1) and (1, 2).
            foreach (Point side in new[] { new Point(0, 1), new Point(1, 0), new Point(0, -1), new Point(-1, 0) })
            {
                room.MainGrid.SetTileType(walled.x + side.x, walled.y + side.y, TileType.WALL, false);
            }
            RoomValidator validator = new RoomValidator(asset, room);
            Assert.False(validator.Validate());
            // The log names the cut-off tile as "x, y".
            Assert.Contains("Unable to reach exit from tile: " + walled.x + ", " + walled.y, validator.ValidationLog);
        }

        /// <summary>
        /// The set piece editor with its floor editor and the world selector, on the ranch
        /// tileset.
        /// </summary>
        private SetPieceEditor CreateSetPieceEditor(out RuntimeEditor editor)
        {
            SetPieceFloorEditor floor_editor = CreateView<SetPieceFloorEditor>("Floor", view =>
            {
                // The brush prefab stays inactive and survives scene loads, and its own widget
                // fields are filled like a view's.
                GameObject brush_object = new GameObject("Brush");
                brush_object.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(brush_object);
                view.brushPrefab = brush_object.AddComponent<SetPieceFloorEditorBrush>();
                FillWidgets(view.brushPrefab);
            });
            SetPieceEditor set_piece_editor = CreateView<SetPieceEditor>("SetPiece", view => view.floorEditor = floor_editor);
            // The floor editor is deactivated again after it wakes, so only the set piece view
            // goes into the editor's table; the view shows the floor editor later through
            // buttonFloorPanel.
            floor_editor.gameObject.SetActive(false);
            editor = CreateEditor(set_piece_editor);
            editor.tilesetTable = new RuntimeEditor.EnvironmentTileset[] { new RuntimeEditor.EnvironmentTileset { defaultTileset = new Utility.Memory.TilesetResource("Tilesets/RanchTileset"), bossRoomTileset = new Utility.Memory.TilesetResource("Tilesets/RanchBossTileset") } };

            Transform canvas = editor.transform.parent;
            // Placed under the canvas so it shares the editor's canvas once shown.
            floor_editor.transform.SetParent(canvas, false);
            GameObject selector_object = new GameObject("WorldSelector");
            // Built inactive so that WorldSelector wakes with its widgets filled.
            selector_object.SetActive(false);
            selector_object.AddComponent<Image>();
            FillWidgets(selector_object.AddComponent<WorldSelector>());
            selector_object.transform.SetParent(canvas, false);
            selector_object.SetActive(true);
            Headless.Frames(3);

            // Three frames after setup, a 3 by 3 room is generated so every fact that uses this
            // method starts from the same room.
            set_piece_editor.inputWidth.text = "3";
            set_piece_editor.inputHeight.text = "3";
            set_piece_editor.buttonGenerate.onClick.Invoke();
            return set_piece_editor;
        }

        /// <summary>
        /// Drags the mouse over the room from one tile to another, then picks a tile type from the
        /// combo box's drop-down.
        /// </summary>
        private void PaintTiles(Point from, Point to, UIComboBox combo_box, string item)
        {
            // Tile (x, y) maps to world (x, 0.5, y), because the camera looks down along y. Press,
            // move and release each get their own frame, so the editor sees the button go down,
            // the drag and the release one after another.
            Headless.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(from.x, 0.5f, from.y)));
            Headless.Press(KeyCode.Mouse0);
            Headless.Frame();
            Headless.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(to.x, 0.5f, to.y)));
            Headless.Frame();
            Headless.Release(KeyCode.Mouse0);
            Headless.Frame();
            // The first Button under the combo box opens its drop-down, and the item is then
            // clicked by its label.
            combo_box.GetComponentInChildren<Button>().onClick.Invoke();
            FindButton(item).onClick.Invoke();
        }

        [Fact]
        public void SetPieceEditorPaintsTilesAndReadsItsRoomBack()
        {
            RuntimeEditor editor;
            SetPieceEditor view = CreateSetPieceEditor(out editor);
            Room room = view.GetRoomInstance();
            Point tile = new Point(room.Width / 2, room.Height / 2);
            // A freshly generated room has floor in the middle.
            Assert.Equal(TileType.FLOOR, room.GetTileType(tile.x, tile.y));

            PaintTiles(tile, tile, view.comboBoxTileType, "DESTRUCTIBLE");
            Assert.Equal(TileType.DESTRUCTIBLE, view.GetRoomInstance().GetTileType(tile.x, tile.y));

            ClickMenu("File", "Save As...");
            ConfirmDialog(tempFolder, "room.json");
            // The tile is painted back to FLOOR after saving, so DESTRUCTIBLE can only return
            // through Open.
            PaintTiles(tile, tile, view.comboBoxTileType, "FLOOR");
            ClickMenu("File", "Open");
            ConfirmDialog(tempFolder, "room.json");
            Assert.Equal(TileType.DESTRUCTIBLE, view.GetRoomInstance().GetTileType(tile.x, tile.y));
            // The width input is refilled from the opened room.
            Assert.Equal("3", view.inputWidth.text);
        }

        [Fact]
        public void SetPieceEditorOpensAndSavesEveryShippedRoom()
        {
            RuntimeEditor editor;
            SetPieceEditor view = CreateSetPieceEditor(out editor);
            // As the main menu leaves it: buildings are read from Resources.
            FileHelper.ItReadsFromResources = true;
            // Every room but the secret ones shows its pillars, plays them (F5) and saves them.
            Func<int> pillars = () => view.GetRoomInstance().MainGrid.TileTable.Count(tile => tile == TileType.INDESTRUCTIBLE);
            foreach (string file in Directory.GetFiles(Path.Combine(Headless.ResourcesPath, "Levels"), "*.json", SearchOption.AllDirectories))
            {
                // The folder name must be bounded by separators, so a path like
                // .../level1/rooms/start/x.json is taken and a preset such as
                // .../presets/level1.json is skipped.
                if (file.Contains(Path.DirectorySeparatorChar + "rooms" + Path.DirectorySeparatorChar))
                {
                    ClickMenu("File", "Open");
                    ConfirmDialog(Path.GetDirectoryName(file), Path.GetFileName(file));
                    int shown = pillars();
                    // A room counts only when it shows at least one pillar, unless its path
                    // contains "secret"; the file path is the assert message.
                    Assert.True(shown > 0 || file.Contains("secret"), file);
                    ClickMenu("File", "Save As...");
                    // Saved into tempFolder under its own file name, then opened from there.
                    ConfirmDialog(tempFolder, Path.GetFileName(file));
                    ClickMenu("File", "Open");
                    ConfirmDialog(tempFolder, Path.GetFileName(file));
                    Assert.Equal(shown, pillars());
                }
            }
        }

        [Fact]
        public void SetPieceEditorPlacesAPlayerSpawnWithItsLabel()
        {
            RuntimeEditor editor;
            SetPieceEditor view = CreateSetPieceEditor(out editor);
            Room room = view.GetRoomInstance();
            Point tile = new Point(room.Width / 2, room.Height / 2);

            // Painting PLAYER_SPAWN adds exactly one spawn point and a TextMesh labelled P1.
            PaintTiles(tile, tile, view.comboBoxTileType, "PLAYER_SPAWN");
            Assert.Single(view.GetRoomInstance().PlayerSpawnPointTable);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<TextMesh>(), text_mesh => text_mesh.text == "P1");
        }

        [Fact]
        public void SetPieceFloorEditorFillsTheFloorWithTheChosenBrush()
        {
            RuntimeEditor editor;
            SetPieceEditor view = CreateSetPieceEditor(out editor);
            Room room = view.GetRoomInstance();
            Point tile = new Point(room.Width / 2, room.Height / 2);
            // A bridge sets the floor grid under the tile to FLOOR_TILE_WATER.
            PaintTiles(tile, tile, view.comboBoxTileType, "BRIDGE");
            Assert.Equal(TileType.FLOOR_TILE_WATER, view.GetRoomInstance().FloorGrid.GetTileType(tile.x, tile.y));

            view.buttonFloorPanel.onClick.Invoke();
            // buttonFloorPanel makes the floor editor the container's active view.
            Assert.Same(view.floorEditor, view.Container.ActiveView);
            // The first brush under brushContainer is selected, and Fill then sets FLOOR_TILE_1
            // under the tile.
            view.floorEditor.brushContainer.GetComponentInChildren<SetPieceFloorEditorBrush>().buttonSelect.onClick.Invoke();
            view.floorEditor.buttonFill.onClick.Invoke();
            Assert.Equal(TileType.FLOOR_TILE_1, view.GetRoomInstance().FloorGrid.GetTileType(tile.x, tile.y));

            view.floorEditor.buttonBack.onClick.Invoke();
            Assert.Same(view, view.Container.ActiveView);

            // The room is saved with its floor and opens with it.
            ClickMenu("File", "Save As...");
            ConfirmDialog(tempFolder, "room.json");
            // The bridge is painted again after saving, so FLOOR_TILE_1 can only return through
            // Open.
            PaintTiles(tile, tile, view.comboBoxTileType, "BRIDGE");
            ClickMenu("File", "Open");
            ConfirmDialog(tempFolder, "room.json");
            Assert.Equal(TileType.FLOOR_TILE_1, view.GetRoomInstance().FloorGrid.GetTileType(tile.x, tile.y));
        }

        private static void Tap(KeyCode key)
        {
            // Down for one frame and up for the next, so code that checks key-down and key-up once
            // per frame sees both.
            Headless.Press(key);
            Headless.Frame();
            Headless.Release(key);
            Headless.Frame();
        }

        /// <summary>
        /// F5 plays the view's room, or its level's first room, in the Game scene, where the player walks;
        /// Escape returns to the editor.
        /// </summary>
        private void PlayTest(RuntimeEditor editor, Func<Room> room)
        {
            Tap(KeyCode.F5);
            // F5 has to switch the active scene to Game and put the level manager into runtime.
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.True(LevelManager.Instance.IsRuntime);
            // Compared by reference: the room playing must be the very object the view holds.
            Assert.True(room() == LevelManager.Instance.CurrentRoom, "not the view's room");
            // The viewport is hidden while playing.
            Assert.False(editor.viewPort.gameObject.activeSelf);
            Headless.Frames(3);
            Player player = LevelManager.Instance.Player;
            Point tile = player.Tile;
            // The key is held for 30 frames and then released for 30 more, and the player's tile
            // must have changed in that time.
            Headless.Press(KeyCode.RightArrow);
            Headless.Frames(30);
            Headless.Release(KeyCode.RightArrow);
            Headless.Frames(30);
            Assert.NotEqual(tile, player.Tile);

            Tap(KeyCode.Escape);
            // An extra frame after Escape lets the switch back to the Editor scene finish before
            // the checks.
            Headless.Frame();
            Assert.Equal("Editor", SceneManager.GetActiveScene().name);
            Assert.False(LevelManager.Instance.IsRuntime);
            Assert.True(editor.viewPort.gameObject.activeSelf);
            Assert.True(exceptions.Count == 0, "Exception " + string.Join("\n", exceptions));
        }

        [Fact]
        public void F5PlaysTheViewsRoomInTheGameSceneAndEscapeReturnsToTheEditor()
        {
            RuntimeEditor editor;
            CreateSetPieceEditor(out editor);
            FlowTests.CreateManagers();
            PlayTest(editor, () => editor.Room);
        }

        [Fact]
        public void TypedCheatCodesUnlockTheShortcutsAndGiveGold()
        {
            // A plain game setup without the editor: settings, input devices, an adventure game,
            // and a profile whose Run property is set by reflection.
            GALNOTIA.Session.Settings.Load(new GALNOTIA.Session.DefaultUser(), null);
            InControlDeviceManager.Initialize();
            GameManager.Instance.Initialize(CoreTaf.Game.GameType.Adventure, new AdventureManager());
            GameManager.Profile = new PlayerProfile(new GALNOTIA.Session.DefaultUser());
            typeof(PlayerProfile).GetProperty("Run").SetValue(GameManager.Profile, new PlayerRun());
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/AudioManager"));
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/ItemManager"));
            // A 5 by 5 room has 25 tiles, all holding the enum's default value, and one exit at
            // (2, 0) on the bottom; the player starts at (2, 2) in the middle.
            Room room = new Room(new TileType[25], 5, 5, 0, new System.Collections.Generic.Dictionary<CoreTaf.Location, Point> { { CoreTaf.Location.BOTTOM, new Point(2, 0) } });
            Player player = UnityEngine.Object.Instantiate(Resources.Load<Player>("Prefab/Player/Player"));
            player.Initialize(Player.ID.P1, room, new Point(2, 2));
            LevelManager.Instance.Players.Add(player);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            GameObject cheats_object = new GameObject("Cheats");
            // The Cheats object is made inactive before Cheats is added, so it wakes after
            // FillWidgets has given it its widgets.
            cheats_object.SetActive(false);
            cheats_object.AddComponent<Canvas>();
            Cheats cheats = cheats_object.AddComponent<Cheats>();
            FillWidgets(cheats);
            cheats_object.SetActive(true);
            Headless.Frame();

            // The number keys do nothing until iddqd is typed.
            int xp = player.Data.XP;
            // Before the code is typed, Alpha1 must leave XP unchanged.
            Headless.Press(KeyCode.Alpha1);
            Headless.Frame();
            Headless.Release(KeyCode.Alpha1);
            Assert.Equal(xp, (int)player.Data.XP);
            Headless.Type("iddqd");
            Headless.Frames(2);
            Headless.Press(KeyCode.Alpha1);
            Headless.Frame();
            Headless.Release(KeyCode.Alpha1);
            // After iddqd, the same key adds 10 XP.
            Assert.Equal(xp + 10, (int)player.Data.XP);

            // Each item shortcut equips its shipped item: page 4's first is the snake oil, page 6's the map.
            System.Action<KeyCode, int> tap = (key, times) =>
            {
                // Each press and each release is followed by a frame, as in Tap, and this is
                // repeated times times.
                for (int i = 0; i < times; i++)
                {
                    Headless.Press(key);
                    Headless.Frame();
                    Headless.Release(key);
                    Headless.Frame();
                }
            };
            // Four page-ups reach page 4 and two more reach page 6, going by the comment above.
            tap(KeyCode.KeypadPlus, 4);
            tap(KeyCode.Alpha1, 1);
            Assert.True(player.Data.Consumable.ItHoldsItem(ItemType.POTION_SNAKE));
            tap(KeyCode.KeypadPlus, 2);
            tap(KeyCode.Alpha1, 1);
            Assert.True(player.Data.Passive.ItHoldsItem(ItemType.MAP));

            int gold = AdventureData.Instance.Gold;
            Headless.Type("showmethemoney");
            // Ten frames are advanced after typing before the gold is compared.
            Headless.Frames(10, 0.25f);
            Assert.True(AdventureData.Instance.Gold > gold);

            // Every item shortcut (pages 2 to 9) equips its shipped item into a fresh player, but those
            // whose item no class of the game makes yet: specials that place bombs, barrels, thunder or
            // guns, and fixed-effect consumables.
            string[] blocked = { "Colt", "Shotgun", "Trap", "Nuclear Bomb", "Molotov", "Seeker Bomb", "Nitro Seeker Bomb", "Power Nitro Bomb", "Tomahawk", "Power Nitro Barrel", "Non Explosive Barrel", "ThunderStrike", "ThunderStorm", "Medkit", "Elixir", "Spirit Syringe", "Health Syringe", "Bandage" };
            // The shortcut table is read by reflection as a two-dimensional array indexed [page,
            // key]; GetValue(page, key) requires exactly that rank.
            Array table = (Array)typeof(Cheats).GetField("shortcutTable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cheats);
            // Pages 2 to 9, ten keys each: 80 slots, of which empty ones and blocked descriptions
            // are skipped.
            for (int page = 2; page < 10; page++)
            {
                for (int key = 0; key < 10; key++)
                {
                    object shortcut = table.GetValue(page, key);
                    string description = shortcut == null ? null : (string)shortcut.GetType().GetField("description").GetValue(shortcut);
                    if (shortcut == null || Array.IndexOf(blocked, description) >= 0)
                    {
                        continue;
                    }
                    // The player's data is reset before each shortcut, so a slot can only hold the
                    // item that this shortcut gave.
                    player.Data.Reset();
                    Item equipped = null;
                    // equipped is declared inside the loop, so each listener writes only its own
                    // iteration's variable; listeners from earlier iterations stay attached but
                    // update variables that are no longer read.
                    player.Data.ItemChanged.AddListener((item_class, item, amount) => { equipped = item ?? equipped; });
                    ((UnityEngine.Events.UnityAction)shortcut.GetType().GetField("action").GetValue(shortcut))();
                    Assert.True(equipped != null, description);
                    ItemType type = equipped.Type;
                    // The item must sit in one of the five slots: bomb, special, consumable,
                    // ability or passive.
                    Assert.True(player.Data.Bomb.ItHoldsItem(type) || player.Data.Special.ItHoldsItem(type) || player.Data.Consumable.ItHoldsItem(type) || player.Data.Ability.ItHoldsItem(type) || player.Data.Passive.ItHoldsItem(type), description);
                }
            }
            // Resets the shared managers and the profile so they do not carry over into later
            // facts.
            LevelManager.Instance.Reset();
            GameManager.Instance.Clear();
            GameManager.Profile = null;
        }

        [Fact]
        public void RoomLoaderStepsToTheNextShippedRoomThroughTheGameScene()
        {
            // The tool runs from the project folder, in a Game scene of the first level.
            string working_directory = Directory.GetCurrentDirectory();
            // The current directory becomes the parent of Application.dataPath, and files are read
            // from Resources; the finally block restores both.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.dataPath));
            FileHelper.ItReadsFromResources = true;
            try
            {
                GALNOTIA.Session.Settings.Load(new GALNOTIA.Session.DefaultUser(), null);
                InControlDeviceManager.Initialize();
                GameManager.Instance.Initialize(CoreTaf.Game.GameType.Adventure, new AdventureManager());
                GameManager.Profile = new PlayerProfile(new GALNOTIA.Session.DefaultUser());
                typeof(PlayerProfile).GetProperty("Run").SetValue(GameManager.Profile, new PlayerRun());
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/ItemManager"));
                // Spawnables and items are loaded before the level, so the start room can fill its
                // spawners.
                SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");
                // A one-entry level list of type Room, pointing at the level 1 start room on the
                // ranch tileset.
                LevelInfo info = new LevelInfo();
                info.type = LevelInfo.LevelType.Room;
                info.path = "Levels/level1/rooms/start/Lvl1_start_000.json";
                info.tileset = new Utility.Memory.TilesetResource("Tilesets/RanchTileset");
                LevelManager.Instance.Initialize(new LevelInfo[] { info });
                LevelManager.Instance.LoadLevel(0);
                GameObject scene_object = new GameObject("SceneManager");
                // The scene manager is kept inactive while its player prefab table is set, so it
                // wakes with the table filled.
                scene_object.SetActive(false);
                scene_object.AddComponent<AdventureSceneManager>().playerPrefabTable = new Utility.Memory.PlayerResource[] { new Utility.Memory.PlayerResource("Prefab/Player/Player") };
                scene_object.SetActive(true);
                RoomLoader loader = new GameObject("RoomLoader").AddComponent<RoomLoader>();
                // Two frames let the scene manager place the player in the start room.
                Headless.Frames(2);
                Room start_room = LevelManager.Instance.CurrentRoom;
                Assert.NotNull(LevelManager.Instance.Player);

                FindButton("Next").onClick.Invoke();
                // Waits up to 20 frames for the current room to change; FramesUntil reports
                // whether it did in time.
                Assert.True(Headless.FramesUntil(() => LevelManager.Instance.CurrentRoom != start_room, 20));
                Room room = LevelManager.Instance.CurrentRoom;
                // The next room must be neither an intro nor a boss room, and it must come from
                // the level 1 rooms folder.
                Assert.False(room.ItIsIntro || room.ItIsBossRoom);
                Assert.StartsWith("Levels/level1/rooms/", room.Path);
                // The loader's label reports how many files are left.
                Assert.Contains("files left.", loader.GetComponentInChildren<Text>().text);
            }
            finally
            {
                // Runs even when an assert fails, restoring the working directory, the managers,
                // the profile and the resources flag.
                Directory.SetCurrentDirectory(working_directory);
                LevelManager.Instance.Reset();
                GameManager.Instance.Clear();
                GameManager.Profile = null;
                FileHelper.ItReadsFromResources = false;
            }
        }
    }
}
