using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Utility.Memory;

/// <summary>
/// Holds the run's levels and where the game stands in them: the level infos of the run, the
/// loaded level, the current and previous room, the players and the registered enemies of the
/// room. It relays the player and tile events of the room and raises RoomClearedEvent when the
/// last registered enemy is disposed. The scene objects of a room (scene manager, camera, editor)
/// register themselves here.
/// </summary>
public class LevelManager
{
    /// <summary>
    /// Raised with what a player did (moved, dropped a bomb, died...).
    /// </summary>
    public class PlayerEventDispatcher : UnityEvent<PlayerEventType, Player>
    {
    }

    private static LevelManager instance;

    private Room currentRoom;
    private Level currentLevel;
    private RuntimeEditor editor;
    private CameraShake cameraShake;
    private bool itHasGameType;
    private GameType gameType;

    private LevelManager()
    {
        PlayerEvent = new PlayerEventDispatcher();
        TileEvent = new TileEvent();
        RoomClearedEvent = new UnityEvent();
        RegisteredEnemyTable = new List<Enemy>();
        Players = new List<Player>();
        PlayerLevel = -1;
        IsRuntime = true;
    }

    public static LevelManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelManager();
            }
            return instance;
        }
    }

    #region Levels
    /// <summary>
    /// The level infos of the run, in play order.
    /// </summary>
    public LevelInfo[] LevelInfoTable { get; private set; }

    /// <summary>
    /// The info of the loaded level.
    /// </summary>
    public LevelInfo LevelInfo { get; private set; }

    /// <summary>
    /// Index of the loaded level in the run (0 is the first level); -1 before any level.
    /// </summary>
    public int PlayerLevel { get; private set; }

    public bool HasNextLevel
    {
        get { return LevelInfoTable != null && PlayerLevel + 1 < LevelInfoTable.Length; }
    }

    /// <summary>
    /// The loaded level. While the editor play-tests, the editor's level.
    /// </summary>
    public Level CurrentLevel
    {
        get
        {
            if (currentLevel == null && IsPlayTesting)
            {
                return editor.Level;
            }
            return currentLevel;
        }
    }

    /// <summary>
    /// The room the game is in. While the editor play-tests, the editor's room, or its level's
    /// first room.
    /// </summary>
    public Room CurrentRoom
    {
        get
        {
            if (currentRoom == null && IsPlayTesting)
            {
                return editor.Room ?? (editor.Level != null ? editor.Level.FirstRoom : null);
            }
            return currentRoom;
        }
    }

    /// <summary>
    /// The room left last; null in the first room of a level.
    /// </summary>
    public Room PreviousRoom { get; private set; }

    /// <summary>
    /// The tileset of the loaded level.
    /// </summary>
    public Tileset Tileset { get; set; }

    /// <summary>
    /// The boss room's own tileset; null when the level has none.
    /// </summary>
    public Tileset BossRoomTileset { get; set; }

    /// <summary>
    /// Starts a run over level_info_table; the first NextLevel loads its first entry.
    /// </summary>
    public void Initialize(LevelInfo[] level_info_table)
    {
        Reset();

        LevelInfoTable = level_info_table;
    }

    /// <summary>
    /// Prepares the job that loads the next level of the run; false when no level is left.
    /// </summary>
    public bool NextLevel(out LoadLevelJob loading_level)
    {
        if (!HasNextLevel)
        {
            loading_level = null;
            return false;
        }

        PlayerLevel++;

        loading_level = new LoadLevelJob(LevelInfoTable[PlayerLevel]);
        return true;
    }

    /// <summary>
    /// Loads level level_index of the run at once. A run of fewer levels (a single level opened
    /// directly) loads its last entry, as level level_index.
    /// </summary>
    public void LoadLevel(int level_index)
    {
        if (LevelInfoTable == null || LevelInfoTable.Length == 0)
        {
            Debug.LogError("LevelManager has no level to load; Initialize it first.");
            return;
        }

        PlayerLevel = level_index;

        LoadLevelJob job = new LoadLevelJob(LevelInfoTable[Mathf.Clamp(level_index, 0, LevelInfoTable.Length - 1)]);
        job.ExecuteImmediate();

        LoadLevel(job);
    }

    /// <summary>
    /// Takes the level of a completed job; the game starts in its first room.
    /// </summary>
    public void LoadLevel(LoadLevelJob level_job)
    {
        if (level_job == null || !level_job.IsCompleted || level_job.Level == null)
        {
            Debug.LogError("LevelManager can only take the level of a completed LoadLevelJob.");
            return;
        }

        LevelInfo = level_job.LevelInfo;
        currentLevel = level_job.Level;

        Tileset = GetPrefab(LevelInfo.tileset);
        BossRoomTileset = GetPrefab(LevelInfo.bossRoomTileset);

        PreviousRoom = null;
        ClearEnemies();
        SetCurrentRoom(currentLevel.FirstRoom);
    }

    /// <summary>
    /// Leaves the level: no level, room, player nor enemy is held and the run starts over at its
    /// first level. The level infos of the run are kept.
    /// </summary>
    public void Reset()
    {
        SetCurrentRoom(null);

        currentLevel = null;
        PreviousRoom = null;
        LevelInfo = null;
        PlayerLevel = -1;
        itHasGameType = false;

        Players.Clear();
        ClearEnemies();
    }

    private void SetCurrentRoom(Room room)
    {
        if (currentRoom != null)
        {
            currentRoom.OnExit -= OnExitRoom;
        }

        currentRoom = room;

        if (currentRoom != null)
        {
            currentRoom.OnExit += OnExitRoom;
        }
    }

    /// <summary>
    /// The current room was left for next_room: the enemies of the room are forgotten.
    /// </summary>
    private void OnExitRoom(Room next_room)
    {
        PreviousRoom = currentRoom;
        ClearEnemies();
        SetCurrentRoom(next_room);
    }

    private static Tileset GetPrefab(TilesetResource tileset)
    {
        return tileset == null || tileset.IsEmpty ? null : tileset.Prefab;
    }
    #endregion

    #region Game
    /// <summary>
    /// The game type of the level: the one set here, else the GameManager's.
    /// </summary>
    public GameType GameType
    {
        get { return itHasGameType ? gameType : GameManager.Instance.GameType; }
        set
        {
            gameType = value;
            itHasGameType = true;
        }
    }

    /// <summary>
    /// True while the game plays; false while the editor shows rooms without playing them.
    /// </summary>
    public bool IsRuntime { get; set; }

    /// <summary>
    /// The runtime editor; an editor that registers stops the game (IsRuntime false) until it
    /// plays again.
    /// </summary>
    public RuntimeEditor Editor
    {
        get { return editor; }
        set
        {
            if (value != null && value != editor)
            {
                IsRuntime = false;
            }
            editor = value;
        }
    }

    private bool IsPlayTesting
    {
        get { return editor != null && IsRuntime; }
    }

    /// <summary>
    /// The scene manager of the open room scene.
    /// </summary>
    public SceneManagerBase SceneManager { get; set; }

    /// <summary>
    /// The camera of the open room scene.
    /// </summary>
    public CameraTracking Camera { get; set; }

    /// <summary>
    /// The camera shake of the room scene's camera.
    /// </summary>
    public CameraShake CameraShake
    {
        get
        {
            if (cameraShake == null)
            {
                if (Camera != null)
                {
                    cameraShake = Camera.GetComponentInChildren<CameraShake>();
                }
                if (cameraShake == null)
                {
                    cameraShake = Object.FindObjectOfType<CameraShake>();
                }
            }
            return cameraShake;
        }
    }

    /// <summary>
    /// Switches on the post effects of the room scene's camera.
    /// </summary>
    public void TogglePostEffect()
    {
        if (Camera == null)
        {
            return;
        }

        foreach (DownSampleFadeAndLevelEffect effect in Camera.GetComponentsInChildren<DownSampleFadeAndLevelEffect>(true))
        {
            effect.enabled = true;
        }
    }
    #endregion

    #region Players
    public PlayerEventDispatcher PlayerEvent { get; private set; }

    /// <summary>
    /// The players of the room, in join order.
    /// </summary>
    public List<Player> Players { get; private set; }

    /// <summary>
    /// The first player; null when none is spawned.
    /// </summary>
    public Player Player
    {
        get
        {
            Players.RemoveAll(player => player == null);
            return Players.Count > 0 ? Players[0] : null;
        }
    }

    public Player GetPlayer(Player.ID id)
    {
        foreach (Player player in Players)
        {
            if (player != null && player.Id == id)
            {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Places the joined players (P1 when nobody joined) into the current room, the i-th from the
    /// i-th prefab (the last prefab for the players beyond). A single player enters at the room's
    /// player spawn position (by the door it came through); several take the room's spawn points
    /// in turn.
    /// </summary>
    public void SpawnPlayers(PlayerResource[] player_prefab_table)
    {
        Players.Clear();

        Room room = CurrentRoom;

        if (room == null || player_prefab_table == null || player_prefab_table.Length == 0)
        {
            Debug.LogWarning("LevelManager.SpawnPlayers: no room or no player prefab.");
            return;
        }

        List<Player.ID> id_table = GameManager.Instance.PlayerTable;

        if (id_table == null || id_table.Count == 0)
        {
            id_table = new List<Player.ID> { global::Player.ID.P1 };
        }

        List<Point> spawn_point_table = room.PlayerSpawnPointTable;

        for (int i = 0; i < id_table.Count; ++i)
        {
            PlayerResource resource = player_prefab_table[Mathf.Min(i, player_prefab_table.Length - 1)];
            Player player = resource == null ? null : resource.Instantiate();

            if (player == null)
            {
                continue;
            }

            Point tile;

            if (id_table.Count > 1 && spawn_point_table != null && spawn_point_table.Count > 0)
            {
                tile = new Point(spawn_point_table[i % spawn_point_table.Count]);
            }
            else
            {
                tile = new Point(room.PlayerSpawnPosition);
            }

            player.Initialize(id_table[i], room, tile);
            Players.Add(player);
        }
    }

    public void OnPlayerEvent(PlayerEventType event_type, Player player)
    {
        PlayerEvent.Invoke(event_type, player);
    }
    #endregion

    #region Tiles and enemies
    public TileEvent TileEvent { get; private set; }

    /// <summary>
    /// Raised when the last registered enemy of the room is disposed.
    /// </summary>
    public UnityEvent RoomClearedEvent { get; private set; }

    /// <summary>
    /// The enemies of the room, as they registered.
    /// </summary>
    public List<Enemy> RegisteredEnemyTable { get; private set; }

    /// <summary>
    /// The registered enemies still standing (not disposed nor destroyed).
    /// </summary>
    public int LivingEnemyCount
    {
        get
        {
            int count = 0;
            foreach (Enemy enemy in RegisteredEnemyTable)
            {
                if (enemy != null && !enemy.ItIsDisposed)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public void OnTileEvent(TileEventType event_type, TileBehaviour context)
    {
        TileEvent.Invoke(event_type, context);
    }

    public void RegisterEnemy(Enemy enemy)
    {
        if (enemy == null || RegisteredEnemyTable.Contains(enemy))
        {
            return;
        }

        RegisteredEnemyTable.Add(enemy);

        if (enemy.onDispose != null)
        {
            enemy.onDispose.AddListener(OnEnemyDisposed);
        }
    }

    private void OnEnemyDisposed(TileBehaviour tile_behaviour)
    {
        tile_behaviour.onDispose.RemoveListener(OnEnemyDisposed);

        RegisteredEnemyTable.Remove(tile_behaviour as Enemy);
        RegisteredEnemyTable.RemoveAll(enemy => enemy == null);

        if (LivingEnemyCount == 0)
        {
            RoomClearedEvent.Invoke();
        }
    }

    private void ClearEnemies()
    {
        foreach (Enemy enemy in RegisteredEnemyTable)
        {
            if (enemy != null && enemy.onDispose != null)
            {
                enemy.onDispose.RemoveListener(OnEnemyDisposed);
            }
        }

        RegisteredEnemyTable.Clear();
    }
    #endregion
}
