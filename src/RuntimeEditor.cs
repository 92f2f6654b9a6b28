/*
 * Hosts the level editor as a single instance that outlives scene loads. It owns a table of
 * EditorView panels, switches between them through the View menu or a back stack, and opens and
 * saves their files through FileDialog. It keeps the last active view index in editor.settings and
 * general values in editor_global.settings, both JSON under persistentDataPath. F5 play-tests: it
 * takes the active view's level and room, prepares profile, devices, LevelManager and tilesets,
 * hides the viewport and loads "Game". Escape loads "Editor" again, where OnSceneLoaded finds the
 * Grid and reactivates the view.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utility;
using Utility.JSON;
using Utility.Memory;
using UnityEngine.SceneManagement;
using UI.Dialog;

[RequireComponent(typeof(UIMenuBar))]
public class RuntimeEditor : MonoBehaviour {

    /// <summary>
    /// Groups one environment's tilesets. The default tileset is needed for the environment to get
    /// a Tileset menu entry or be accepted by SetTileset. Intro and boss tilesets may be null, and
    /// play-testing then uses the default.
    /// </summary>
    [Serializable]
    public struct EnvironmentTileset {
        ///////////////////////////////////////////////////////
        // Inspector
        ///////////////////////////////////////////////////////
        [StreamingResource(typeof(Tileset))]
        public TilesetResource defaultTileset;
        [StreamingResource(typeof(Tileset))]
        public TilesetResource introTileset;
        [StreamingResource(typeof(Tileset))]
        public TilesetResource bossRoomTileset;
    }

    ///////////////////////////////////////////////////////////
    // MonoBehaviour Singleton
    ///////////////////////////////////////////////////////////

    private static RuntimeEditor instance;

    /// <summary>
    /// Gives null, with a warning, until an editor has run Awake.
    /// </summary>
    public static RuntimeEditor Instance {
        get {
            if(instance == null) {
                Debug.LogWarning("MonoBehaviour singleton RuntimeEditor was not added to any of the loaded scenes");
            }
            return instance;
        }
    }

    ///////////////////////////////////////////////////////
    // MonoBehaviour
    ///////////////////////////////////////////////////////
    public RectTransform          viewPort;
    /// <summary>
    /// EditorCamera uses this panel when it has no target of its own.
    /// </summary>
    public RectTransform          SceneView;
    public EditorViewContainer    viewContainer;

    /// <summary>
    /// The array index is the value saved as "active_view" and bound to each View menu entry, so
    /// reordering changes which view a saved session reopens.
    /// </summary>
    public EditorView[]           viewTable;
    /// <summary>
    /// Entry 0 is applied during menu setup; each entry with a default tileset gets a Tileset menu
    /// item.
    /// </summary>
    public EnvironmentTileset[]  tilesetTable;

    public FileDialog             fileDialog;

    /// <summary>
    /// Session state holding only the active view index; it is saved in OnDestroy.
    /// </summary>
    private EditorState           state;
    private EditorView            activeView;

    private Grid                  grid;
    public Level                  Level                {get; private set;}
    public Room                   Room                 {get; private set;}

    /// <summary>
    /// Back stack of views left through ChangeView; Escape in the editor pops it.
    /// </summary>
    private Stack<EditorViewState> viewStateTable;
    private string                SETTINGS_PATH;
    /// <summary>
    /// Global settings, read through ReadSettings and written to disk only when asked.
    /// </summary>
    private EditorState           settings;

    public EditorView             ActiveView {
        get {return activeView;}
    }

    /// <summary>
    /// LevelManager registration happens only for the first editor, and Start repeats it on that
    /// surviving editor.
    /// </summary>
    private void Awake() {
        SETTINGS_PATH     = Application.persistentDataPath + "/editor_global.settings";
        // A later duplicate destroys itself. Its OnDestroy then returns early, because instance
        // isn't it.
        if(instance == null) {
            instance = this;
            LevelManager.Instance.Editor   = this;
        }
        else {
            Destroy(gameObject);
        }
    }

    private void Start() {
        // FindCanvas searches this object and its ancestors.
        Canvas canvas                          = FindCanvas(gameObject);
        UnityEngine.EventSystems.EventSystem e = FindObjectOfType<UnityEngine.EventSystems.EventSystem>();

        // The canvas and event system are kept across scene loads, so the editor UI survives
        // switching between the Editor and Game scenes.
        DontDestroyOnLoad(canvas.gameObject);
        DontDestroyOnLoad(e.gameObject);

        // Removed again in OnDestroy.
        SceneManager.sceneLoaded               += OnSceneLoaded;
        LevelManager.Instance.Editor           = this;
        InitializeMenu();
        // Each view restores its own state and is hidden, so ActivateView alone decides which one
        // shows.
        for(int i = 0;   i < viewTable.Length;   ++i) {
            viewTable[i].LoadState();
            viewTable[i].gameObject.SetActive(false);
        }

        // Settings load before LoadState, which activates a view, and LoadState sets up state
        // before ActivateView(int) writes into it.
        LoadSettings();

        LoadState();

        // Until this scene loads, grid is null and ActivateView skips Activate; OnSceneLoaded does
        // that step once the Grid exists.
        SceneManager.LoadScene("Editor");
    }

    ///////////////////////////////////////////////////////////
    // MonoBehaviour Lifecycle Methods
    ///////////////////////////////////////////////////////////

    private void Update() {
        bool control_key_is_held_down;

        control_key_is_held_down = Input.GetKeyDown(KeyCode.RightControl);

        // Play
        if(Input.GetKeyDown(KeyCode.F5)) {
            // The environment chosen in the Tileset menu, read from RuntimeEditorManager.
            EnvironmentTileset r = RuntimeEditorManager.Instance.EnvironmentTileset;
            Tileset            t = RuntimeEditorManager.Instance.Tileset;
            // Taken first, so a view that plays nothing (it throws) leaves no run begun.
            Level                           = activeView.GetLevelInstance();
            Room                            = activeView.GetRoomInstance();

            // A fresh editor has no profile nor input devices; the play-test gets a profile and
            // begins a run, as the loadout page does, and sets up the devices, as the menu does.
            if(GameManager.Profile == null) {
                GALNOTIA.Session.Session.RequestPlayerProfile(null);
                GameManager.Profile = GALNOTIA.Session.Session.Profile;
            }
            GameManager.Profile.BeginRun();
            InControlDeviceManager.Initialize();
            LevelManager.Instance.IsRuntime = true;
            LevelManager.Instance.Reset();
            if(Level != null) {
                // A level's rooms are built on the environment's tilesets, and it plays from its
                // first room.
                LevelManager.Instance.Tileset   = r.defaultTileset.Prefab;
                Level.Initialize(r.defaultTileset, r.introTileset, r.bossRoomTileset);
            }
            if(Room != null) {
                TilesetResource tileset_resource;

                // Intro is checked before boss, so a room flagged as both uses the intro tileset.
                // A boss room with no boss tileset falls back to the default.
                if(Room.ItIsIntro && r.introTileset != null) {
                    tileset_resource    = r.introTileset;
                }
                else if(Room.ItIsBossRoom && r.bossRoomTileset != null) {
                    tileset_resource    = r.bossRoomTileset;
                }
                else {
                    tileset_resource    = r.defaultTileset;
                }
                // The prefab is initialized and handed to LevelManager before the room is built,
                // and the resource is unloaded only after Room.Initialize.
                tileset_resource.Prefab.Initialize();
                LevelManager.Instance.Tileset   = tileset_resource.Prefab;
                Room.Initialize(tileset_resource);
                tileset_resource.Unload(true);
            }
            // Hidden during play; OnSceneLoaded shows it again when "Editor" loads.
            viewPort.gameObject.SetActive(false);
            SceneManager.LoadScene("Game");
        }

        // Stop
        if(Input.GetKeyDown(KeyCode.Escape)) {
            // A visible viewport means the editor is showing, so Escape steps back through the
            // view stack. Otherwise a play-test is running and Escape ends it.
            if(viewPort.gameObject.activeSelf) {
                // Stack.Pop throws on an empty stack, so the count is checked first.
                if(viewStateTable != null && viewStateTable.Count > 0) {
                    PopViewState();
                }
            }
            else {
                LevelManager.Instance.IsRuntime = false;
                // Play mode's InControl input modules are removed from the current EventSystem,
                // and a StandaloneInputModule is added for the editor UI.
                Destroy(UnityEngine.EventSystems.EventSystem.current.GetComponent<InControlUIInputModule>());
                Destroy(UnityEngine.EventSystems.EventSystem.current.GetComponent<InControl.InControlInputModule>());
                UnityEngine.EventSystems.EventSystem.current.gameObject.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
                PersistentUI p = FindObjectOfType<PersistentUI>();
                if(p != null) {
                    Destroy(p.gameObject);
                }
                SceneManager.LoadScene("Editor");
            }
        }

        if(control_key_is_held_down) {
            // Save
            if(Input.GetKeyDown(KeyCode.S)) {
            }
            // Open
            if(Input.GetKeyDown(KeyCode.O)) {
            }
        }
    }

    private void OnDestroy() {
        // Only the registered instance saves, so a duplicate destroyed in Awake writes nothing.
        if(instance != this) {
            return;
        }
        // The editor's own state is saved first, then each view's.
        SaveState();
        foreach(EditorView view in viewTable) {
            view.SaveState();
        }
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode load_scene_mode) {
        if(scene.name == "Editor") {
            // Returning from a paused play-test would otherwise leave the editor paused.
            if(PauseManager.IsPaused) {
                PauseManager.TogglePause();
            }
            // The Grid belongs to the loaded scene, so it is looked up again on every Editor load.
            grid                         = FindObjectOfType<Grid>();
            viewPort.gameObject.SetActive(true);
            if(activeView != null && grid != null) {
                activeView.Activate(grid);
            }
        }
    }

    /// <summary>
    /// Load any state we need such as which view we were last working on.
    /// </summary>
    private void LoadState() {
        // This file differs from SETTINGS_PATH: it holds session state, not global settings.
        String path        = Application.persistentDataPath + "/editor.settings";
        Debug.Log(path);
        if(File.Exists(path)) {
            JSONReader reader        = new JSONReader();
            state                    = reader.Deserialize<EditorState>(File.ReadAllText(path));
            // A file without "active_view" gives 0, the first view.
            ActivateView(state.GetValue<int>("active_view"));
        }
        else {
            state                    = new EditorState();
            // With no saved state the first view in the table opens.
            ActivateView(0);
        }
    }

    /// <summary>
    /// Save any state we need such as which view we were last working on.
    /// </summary>
    private void SaveState() {
        JSONWriter writer            = new JSONWriter(true);
        String path                  = Application.persistentDataPath + "/editor.settings";
        writer.Serialize(state);
        File.WriteAllText(path, writer.Text);
    }

    // Initialize all the menu properties for the editor.
    private void InitializeMenu() {
        // Get the menu bar component on this game object.
        UIMenuBar    menu_bar        = GetComponentInChildren<UIMenuBar>();

        // Each File entry opens a dialog or writes the active view's file.
        menu_bar.AddMenuItem("File", "Open", OpenFile);
        menu_bar.AddMenuItem("File", "Save", SaveFile);
        menu_bar.AddMenuItem("File", "Save As...", SaveFileAs);

        // Populate each view in the view menu and set its call back to change the active view to that view.
        for(int i = 0;   i < viewTable.Length;   ++i) {
            EditorView    new_view    = viewTable[i];
            // A per-iteration copy, so each lambda keeps its own index instead of sharing the loop
            // variable's final value.
            int           index       = i;

            menu_bar.AddMenuItem("View", new_view.name, () => ActivateView(index));
        }

        menu_bar.AddMenuItem("GameType", "Adventure", SetGameTypeAdventure);
        menu_bar.AddMenuItem("GameType", "Battle", SetGameTypeBattle);

        for(int i = 0;   i < tilesetTable.Length;   ++i) {
            // Copied for the same reason, so each menu lambda keeps its own entry.
            var tileset         = tilesetTable[i];

            if(i == 0) {
                // SetTileset ignores entries whose default tileset is null, so a bare first entry
                // selects nothing.
                RuntimeEditorManager.Instance.SetTileset(tileset);
            }
            if(tileset.defaultTileset != null) {
                menu_bar.AddMenuItem("Tileset", tileset.defaultTileset.name, () => RuntimeEditorManager.Instance.SetTileset(tileset));
            }
        }

        // Adventure is the starting game type; Battle throws NotSupportedException.
        SetGameTypeAdventure();
    }

    ///////////////////////////////////////////////////////////
    // General Functions
    ///////////////////////////////////////////////////////////

    /// <summary>
    /// Cleanup the last view and activate the new view given.
    /// </summary>
    private void ActivateView(EditorView view_to_be_activated, String path) {
        // Cleanup the last view activated.
        if(activeView != null) {
            // Clearing listeners stops the old view calling ChangeView, and avoids a second
            // subscription when it is reactivated later.
            activeView.onChangeView.RemoveAllListeners();
            activeView.Deactivate();
            activeView.gameObject.SetActive(false);
        }
        // Activate the new view we have selected and set it to the new active view.
        activeView                  = view_to_be_activated;
        activeView.gameObject.SetActive(true);
        activeView.onChangeView.AddListener(ChangeView);

        viewContainer.SetRootView(activeView);

        // Before the Editor scene has loaded, grid is null; OnSceneLoaded makes this call instead.
        if(grid != null) {
            activeView.Activate(grid);
        }
        // Only views restored from the back stack pass a path, which reopens the file they had
        // open.
        if(path != null) {
            OpenFileAtPath(Path.GetDirectoryName(path), Path.GetFileName(path));
        }
    }

    /// <summary>
    /// Called by the menu system, this function switches to the view at the given index.
    /// </summary>
    private void ActivateView(int view_index) {
        ActivateView(viewTable[view_index], null);
        // Recorded so SaveState reopens this view next session.
        state.SetValue<int>("active_view", view_index);
    }

    /// <summary>
    /// Called by a view's onChangeView. The current view is pushed only when the requested type is
    /// found in the table.
    /// </summary>
    private void ChangeView(Type type, String path) {
        for(int i = 0;   i < viewTable.Length;   ++i) {
            if(viewTable[i].GetType() == type) {
                PushViewState();
                ActivateView(viewTable[i], path);
                break;
            }
        }
    }

    private void PushViewState() {
        if(activeView != null) {
            if(viewStateTable == null) {
                viewStateTable  = new Stack<EditorViewState>();
            }
            // Captures the view's type and its save file path, if any.
            viewStateTable.Push(new EditorViewState(activeView));
        }
    }

    private void PopViewState() {
        if(viewStateTable != null) {
            EditorViewState state = viewStateTable.Pop();
            EditorView      view  = state.GetView(viewTable);

            // A type no longer in the table gives null, and the popped entry is dropped.
            if(view != null) {
                ActivateView(view, state.FilePath);
            }
        }
    }

    /// <summary>
    /// Let the user select a file and deserialize its contents using the given callback.
    /// </summary>
    public void SelectFile(String dialog_title, String dialog_ok_text, String current_directory, String current_file_name, UnityEngine.Events.UnityAction<String, String> callback) {
        // The dialog is parented beside the editor and centred, and the active view is disabled
        // while it is open. It is turned back on when the dialog is destroyed or cancelled.
        FileDialog dialog  = Instantiate(fileDialog);
        dialog.Initialize(dialog_title, dialog_ok_text, current_directory, current_file_name, callback, DialogCancel);
        dialog.transform.SetParent(transform.parent);
        dialog.transform.localPosition = Vector2.zero;

        dialog.OnDestroyed.AddListener(ReenableActiveView);

        activeView.enabled             = false;
    }

    //////////////////////////////////////////////////////
    // File Menu Functions
    //////////////////////////////////////////////////////

    public void ReenableActiveView() {
        activeView.enabled             = true;
    }

    /// <summary>
    /// Opens in the view's last open directory. OpenFileAtPath re-enables the view once a file is
    /// chosen, and DialogCancel does so otherwise.
    /// </summary>
    private void OpenFile() {
        FileDialog dialog  = Instantiate(fileDialog);
        dialog.Initialize("Open File", "Open", activeView.GetOpenDirectory(), activeView.SaveFileName, OpenFileAtPath, DialogCancel);
        dialog.transform.SetParent(transform.parent);
        dialog.transform.localPosition = Vector2.zero;

        activeView.enabled             = false;
    }

    private void OpenFileAtPath(String directory, String file_name) {
        String path                    = directory + Path.DirectorySeparatorChar + file_name;
        // The directory is remembered for the next Open, and the chosen file becomes the save
        // target, so a later Save writes back to it.
        activeView.SetOpenDirectory(directory);
        activeView.SetSavePath(directory, file_name);
        // GetFullPath turns a relative directory into an absolute one before reading.
        activeView.Deserialize(File.ReadAllText(Path.GetFullPath(path)));
        activeView.enabled             = true;
        Debug.Log("Opened file at: " + path);
    }

    private void SaveFile() {
        // Writes straight to the view's current save path without asking.
        String path  = activeView.GetSaveDirectory() + Path.DirectorySeparatorChar + activeView.SaveFileName;
        File.WriteAllText(path, activeView.Serialize());
        Debug.Log("File saved at: " + path);
    }

    private void SaveFileAs() {
        FileDialog dialog  = Instantiate(fileDialog);
        dialog.Initialize("Save File", "Save", activeView.GetSaveDirectory(), activeView.SaveFileName, SaveFileAtPath, DialogCancel);
        dialog.transform.SetParent(transform.parent);
        dialog.transform.localPosition = Vector2.zero;

        activeView.enabled             = false;
    }

    private void SaveFileAtPath(String directory, String file_name) {
        // The new path is set before SaveFile, which reads it back from the view.
        activeView.SetSavePath(directory, file_name);
        activeView.enabled             = true;
        SaveFile();
    }

    private void DialogCancel() {
        activeView.enabled             = true;
    }

    //////////////////////////////////////////////////////
    // GameType Menu Functions
    //////////////////////////////////////////////////////

    private void SetGameTypeAdventure() {
        GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
        SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");
    }

    private void SetGameTypeBattle() {
        throw new System.NotSupportedException();
    }

    /////////////////////////////////////////////////////
    // Settings Functions
    /////////////////////////////////////////////////////

    public void WriteSetting<T>(String id, T value, bool save_settings = false) {
        // Changes only the in-memory table unless save_settings is true.
        settings.SetValue<T>(id, value);
        if(save_settings) {
            SaveSettings();
        }
    }

    public T ReadSettings<T>(String id, T default_value = default(T)) {
        // HasValue is checked, so a stored null is returned as-is, and default_value is used only
        // for ids never written.
        if(settings.HasValue(id)) {
            return settings.GetValue<T>(id);
        }
        return default_value;
    }

    public void SaveSettings() {
        JSONWriter writer            = new JSONWriter(true);
        writer.Serialize(settings);
        File.WriteAllText(SETTINGS_PATH, writer.Text);
    }

    private void LoadSettings() {
        if(File.Exists(SETTINGS_PATH)) {
            JSONReader reader        = new JSONReader();
            // A missing file leaves an empty table, so every ReadSettings call returns its
            // default.
            settings                 = reader.Deserialize<EditorState>(File.ReadAllText(SETTINGS_PATH));
        }
        else {
            settings                 = new EditorState();
        }
    }

    private Canvas FindCanvas(GameObject go) {
        Canvas canvas;

        if(go == null) {
            throw new System.NotSupportedException();
        }
        canvas                       = go.GetComponent<Canvas>();
        if(canvas == null) {
            // Recurses from parent to parent until a Canvas is found.
            return FindCanvas(go.transform.parent.gameObject);
        }
        return canvas;
    }

}
