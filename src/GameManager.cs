using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Singleton manager for persisting information across runs
/// </summary>
public class GameManager
{
    /// <summary>
    /// GameManagerMotor for coroutines calls
    /// </summary>
    public class GameManagerMotor : MonoBehaviour
    {

    }

    /// <summary>
    /// Custom event class for game messages
    /// </summary>
    public class GameEventDispatcher : UnityEvent<GameEventType, GameEventMessage> {}

    /// <summary>
    /// Singleton instance
    /// </summary>
    private static GameManager instance;

    /// <summary>
    /// Motor object that owns the coroutines running through GameManager
    /// </summary>
    private static GameManagerMotor coroutineMotor;

	private IGameManager internalManager;

	public List<IResurrectionItem> ResurrectionItemTable;

    /// <summary>
    /// Access to the singleton instance
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Run a coroutine using the GameManagerMotor
    /// </summary>
    /// <param name="routine"></param>
    /// <returns></returns>
    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        //  Create the coroutine motor if it does not exist
        if (coroutineMotor == null)
        {
            // The motor is created on first use and survives scene loads. InternalEnd destroys it,
            // and the next call creates a fresh one.
            coroutineMotor = new GameObject().AddComponent<GameManagerMotor>();
            Object.DontDestroyOnLoad(coroutineMotor.gameObject);
        }

        return coroutineMotor.StartCoroutine(routine);
    }

    /// <summary>
    /// Stop a coroutine running on the GameManagerMotoor
    /// </summary>
    /// <param name="routine"></param>
    public static void StopCoroutine(IEnumerator routine)
    {
        if (coroutineMotor != null)
        {
            // Stopping by IEnumerator only works with the same instance that was passed to
            // StartCoroutine.
            coroutineMotor.StopCoroutine(routine);
        }
    }

    /// <summary>
    /// Profile for the run
    /// </summary>
    public static PlayerProfile Profile
    {
        get;
        set;
    }

	public GameType GameType
	{
		get;
		private set;
	}

	public IGameManager GameTypeManager
	{
		get
		{
			return this.internalManager;
		}
	}

	public List<Player.ID> PlayerTable
	{
		get;
		private set;
	}

    public GameEventDispatcher GameEvent
    {
        get;
        private set;
    }

    /// <summary>
    /// Name of the scene the manager is currently in
    /// </summary>
    public string SceneName
    {
        get;
        set;
    }

    /// <summary>
    /// Flag used by LevelAudioManager in room
    /// </summary>
    public bool HasPlayedIntroMusic
    {
        get;
        set;
    }

	public AdventureEnding AdventureEnding
	{
		get;
		set;
	}

    /// <summary>
    /// Returns whether or not the set up game is multiplayer
    /// </summary>
    public bool IsMultiplayer
    {
        get
        {
            // Multiplayer needs at least two entries.
            return PlayerTable != null && 1 < PlayerTable.Count;
        }
    }

	public void Initialize(GameType game_type, IGameManager game_manager)
    {
		this.GameType = game_type;
		this.internalManager = game_manager;

        // The dispatcher is reused but loses all its listeners, so listeners must register after
        // Initialize.
        if (GameEvent == null)
        {
            GameEvent = new GameEventDispatcher();
        }
        else
        {
            GameEvent.RemoveAllListeners();
        }
    }
    
    /// <summary>
    /// Clear the info
    /// </summary>
    public void Clear()
    {
		if (null != this.PlayerTable)
		{
			this.PlayerTable.Clear();
		}
    }
    
    /// <summary>
    /// Start the game, invoke start on the game manager used for the selected game type
    /// </summary>
    /// <returns></returns>
    public void Start()
    {
        //	We use an inner callback on the GameType specific manager
        //	That way handles StartCoroutine, where we do not get linting error
        StartInternal();
        PersistentUI.Instance.LoadNextLevel();
    }

    private void StartInternal()
    {
		// The inner manager starts first, then the intro flag is reset so the intro music can play
		// again, then GAME_START goes out. The next level loads after all of this.
		this.internalManager.Start();
		
        HasPlayedIntroMusic = false;

        GameEvent.Invoke(GameEventType.GAME_START, null);
    }

    /// <summary>
    /// Restart the game, invoke end on the game manager used for the selected game type
    /// </summary>
    public void Restart()
    {
        InternalEnd();
        LevelManager.Instance.Reset();
        PersistentUI.Instance.LoadMenuScene("Loadout");
    }

    public void End()
    {
        InternalEnd();
        PersistentUI.Instance.LoadMenuScene("MainMenu");
    }

    /// <summary>
    /// Return to the main menu
    /// </summary>
    public void ReturnToMainMenu()
	{

	}

	/// <summary>
	/// Handle a player id
	/// </summary>
	/// <param name="player_id"></param>
	/// <returns>True if adding, false or removing</returns>
	public bool TogglePlayer(Player.ID player_id)
    {
		// The first call creates the list and adds the id. After that, an id already present is
		// removed and false is returned.
		if (null == this.PlayerTable)
		{
			this.PlayerTable = new List<Player.ID>();
		}
		else if (this.PlayerTable.Remove(player_id))
		{
			return false;
		}
		
		this.PlayerTable.Add(player_id);
		return true;
	}

	/// <summary>
	/// Return the intial value for a property, else return 0
	/// </summary>
	/// <param name="property_type"></param>
	/// <param name="value"></param>
	/// <returns></returns>
	public bool TryGetPropertyInitialValue(PropertyType property_type, out int value)
	{
		if (null == this.internalManager)
		{
			value = 0;
			return false;
		}

		return this.internalManager.TryGetPropertyInitialValue(property_type, out value);
	}

	/// <summary>
	/// Return the default passive items
	/// </summary>
	/// <returns></returns>
	public List<EquipableItem> GetDefaultPassiveItemTable()
	{
		if (null == this.internalManager)
		{
			return null;
		}

		return this.internalManager.GetDefaultPassiveItemTable();
	}

    /// <summary>
    /// Handle a game event message, will also be handled by and type specific managers
    /// </summary>
    /// <param name="evt"></param>
    /// <param name="msg"></param>
    public void HandleGameEvent(GameEventType evt, GameEventMessage msg)
    {
		//	Check if the inner manager returns false, which means the event should not propagate outside the type manager
		if (null != this.internalManager && !this.internalManager.HandleGameEvent(evt, msg))
		{
			return;
		}

		//	Check if the event dispatcher was created
		if (null != this.GameEvent)
        {
           this.GameEvent.Invoke(evt, msg);
        }
    }

    /// <summary>
	/// Wrapper for handling game event messages
	/// </summary>
	/// <param name="evt"></param>
	/// <param name="sender"></param>
    public void HandleGameEventFromComponent<T>(GameEventType evt, T sender) where T : Component
    {
        System.Type sender_type = typeof(T);

        // Checks the generic type, not the runtime type: a Player passed as a plain Component is
        // wrapped as a GameEventMessage.
        if (sender_type == typeof(Player))
        {
            HandleGameEvent(evt, new PlayerEventMessage(sender as Player, null));
        }
        else
        {
            HandleGameEvent(evt, new GameEventMessage(sender.gameObject));
        }
    }

    /// <summary>
    /// Private end routine
    /// </summary>
    private void InternalEnd()
    {
        // End order: the profile run ends, then the inner manager ends, then GAME_END goes to both
        // dispatchers before their listeners are removed. Stopping the motor also stops every
        // battle coroutine.
        AdventureEnding = AdventureEnding.NONE;

        if (Profile != null)
        {
            Profile.EndRun();
        }

		//	Check if an inner manager has been specified
		if (null != this.internalManager)
		{
			this.internalManager.End();
		}

        global::GameEvent.Dispatch(GameEventType.GAME_END);

        if (GameEvent != null)
        {
            GameEvent.Invoke(GameEventType.GAME_END, null);
            GameEvent.RemoveAllListeners();
        }

        global::GameEvent.RemoveAllListeners();
        if (coroutineMotor != null)
        {
            coroutineMotor.StopAllCoroutines();
            GameObject.Destroy(coroutineMotor.gameObject);
            coroutineMotor = null;
        }
    }
}
