using UnityEngine;
using Utility.Memory;

/// <summary>
/// Abstract base which all Scene Managers should inherit from. Will initialize the scene upon Awake call
/// </summary>
public abstract class SceneManagerBase : MonoBehaviour
{
    protected Room Room
    {
        get;
        private set;
    }

    public LevelInfo defaultLevelInfo;
    public bool loadFromResources;

    public GameObject chickenNest;

    [StreamingResource(typeof(Player))]
    public Utility.Memory.PlayerResource[] playerPrefabTable;

    protected virtual void Awake()
    {
        //	Grab the LevelManager
        LevelManager levelManager = LevelManager.Instance;

        //	Register this as SceneManager
        if (levelManager.SceneManager == null)
        {
            levelManager.SceneManager = this;
        }
        else
        {
            Debug.LogError("Trying to set LevelManager.SceneManager but it is already set: " + levelManager.SceneManager.name);
        }

        //	Get the room from current level
        Room = levelManager.CurrentRoom;

        //	Check if the room has not been initialized
        if (Room == null)
        {
            //	HACK: Make sure items get loaded
            SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");
            // Set before the level is loaded so that the load uses this setting.
            FileHelper.ItReadsFromResources = loadFromResources;

            //	Initialize the LevelManager
            levelManager.Initialize(new LevelInfo[1] { defaultLevelInfo });

            //	Load the first level
            levelManager.LoadLevel(defaultLevelInfo.levelIndex);
            Room = levelManager.CurrentRoom;
        }
    }

    /// <summary>
    /// The room must be generated before the minimap reads its tiles, and players are spawned last
    /// onto the finished room.
    /// </summary>
    protected virtual void Start()
    {
        //	Generate the room
        InitializeRoom();

        //  Generate the minimap
        InitializeMinimap();

        //	Spawn the players
        LevelManager.Instance.SpawnPlayers(playerPrefabTable);
    }

    protected virtual void OnDestroy()
    {
        // Clears the registration so the next scene's Awake can register without an error.
        LevelManager.Instance.SceneManager = null;
    }

    private void InitializeRoom()
    {
        //	We can clear since the room might have been initialized in battle tutorial level
        Room.ClearGeneration(true);
        Room.Generate();

        Room.GenerateBuildings();

        Room.Spawn();
    }

    private void InitializeMinimap()
    {
        // The room the player is in and its neighbours are seen; the room becomes Explored when the
        // player leaves it, so on a first visit its doors still find it unexplored.
        Room.State = RoomState.Discovered;
        if (Room.ConnectedRoomTable != null)
        {
            foreach (Room neighbour in Room.ConnectedRoomTable.Values)
            {
                if (neighbour != null)
                {
                    neighbour.State = RoomState.Discovered;
                }
            }
        }

        Minimap minimap = GameObject.FindObjectOfType<Minimap>();

        // The minimap is optional; scenes without one skip it.
        if (minimap != null)
        {
            minimap.GenerateLevelMap(Room);
            minimap.GenerateRoomMap(Room.MainGrid.TileTable, Room.Width, Room.Height);
        }
    }
}
