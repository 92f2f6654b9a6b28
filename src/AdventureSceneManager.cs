using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSession = GALNOTIA.Session.Session;
using AudioManager = Utility.Audio.AudioManager;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Runtime.InteropServices;

/// <summary>
/// The scene manager for the Adventure scene.
/// This is the scene the player plays in once he goes into adventure from the game menu.
/// It sets up the adventure scene, checks if there are items to be resurrected, 
/// checks if the boss intro shoud play, starts the level music,
/// starts the room and ends it
/// </summary>
[RequireComponent(typeof(LevelAudioManager))]
public class AdventureSceneManager : SceneManagerBase
{
    /// <summary>
    /// For playing the boss intro.
    /// </summary>
    public SimpleAnimatorController introAnimationController;
    /// <summary>
    /// For doing the fading when the room starts and ends.
    /// </summary>
    public DownSampleFadeAndLevelEffect roomFadeEffect;
    /// <summary>
    /// To visualize the enemy spawner.
    /// </summary>
    public bool visualizeEnemySpawner;

    /// <summary>
    /// The adventure UI manager to display the UI.
    /// </summary>
    public AdventureUI UIManager { get; private set; }
    /// <summary>
    /// The list of players.
    /// </summary>
    public List<Player> PlayerTable { get; private set; }

    private LevelAudioManager levelAudioManager;

    /// <summary>
    /// The main menu object, looked up by name when the scene awakes.
    /// </summary>
    [HideInInspector]
    public GameObject mainMenuUI;


    /// <summary>
    /// Sets up the main menu if we are not in the adventure scene directly (editor).
    /// Calls the SceneManagerBase Awake(), unless a player profile has to be requested first.
    /// </summary>
    protected override void Awake()
    {
        // Stays null if the scene holds no object named "MainMenu"; DisableMenu destroys whatever
        // this found.
        mainMenuUI = GameObject.Find("MainMenu");
        // A null current room means the scene was opened directly rather than entered from the
        // game flow, so the game manager has not been set up yet.
        if (LevelManager.Instance.CurrentRoom == null)
        {
            if (Application.isEditor && GameManager.Profile == null)
            {
                // In the editor without a profile, setup waits for the profile callback. The early
                // return skips base.Awake() here because OnRequestPlayerProfileResult calls it
                // once the profile arrives.
                GameSession.RequestPlayerProfile(OnRequestPlayerProfileResult);
                return;
            }
            else
            {
                GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
            }
        }
        base.Awake();
    }

    /// <summary>
    /// Throws an error if the profile (passed as an argument) is null, otherwise it updates the GameManagers profile.
    /// Also initializes the GameManager if it hasn't been done yet.
    /// </summary>
    /// <param name="profile"></param>
    private void OnRequestPlayerProfileResult(PlayerProfile profile)
    {
        // A null profile stops setup with an exception, so base.Awake() never runs in that case.
        if (profile == null)
            throw new System.NotSupportedException();

        // Developer check
        if (ItemManager.Instance == null)
            Debug.LogWarning("It seems you arre trying to run the Game scene and the ItemManager has not been added.");

        GameManager.Profile = profile;
        // The run is begun on the new profile before the game manager is initialized with it.
        GameManager.Profile.BeginRun();
        GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
        base.Awake();
    }

    /// <summary>
    /// After we called the SceneManagerBase Start(), we start the room after all the necessary
    /// initializations of the dependencies are done.
    /// </summary>
    protected override void Start()
    {
        // base.Start() runs first; Room and the other state read below are used only after it.
        base.Start();

        levelAudioManager = GetComponent<LevelAudioManager>();

        LevelManager.Instance.TogglePostEffect();
        GameManager gm = GameManager.Instance;
        // Subscribed before any event is raised further down, so PLAYER_DEATH, BATTLE_WON and
        // PLAYER_EXIT are never missed.
        gm.GameEvent.AddListener(OnGameEvent);

        UIManager = FindObjectOfType<AdventureUI>();

        // Checking if we have to play a BOSS intro or if we should just start the level's music track.
        if (AdventureData.Instance.RessurectionItem != null) {
            RessurectPlayer(AdventureData.Instance.RessurectionItem);
        }

        // Only rooms that lock listen for being cleared. OnDestroy removes the listener whether or
        // not it was added.
        if(Room.ItLocks)
        {
            LevelManager.Instance.RoomClearedEvent.AddListener(OnRoomCleared);
        }

        BossIntro intro = introAnimationController.GetComponent<BossIntro>();
        // The boss intro runs only when the portrait could be set. Otherwise the room takes the
        // normal music and fade path.
        if (Room.ItIsBossRoom && intro.SetPortrait(Room))
        {
            StartCoroutine(BossIntroRoutine(Room));
        }
        else
        {
            levelAudioManager.PlayLevelMusic();
            // Start the fade in
            if (roomFadeEffect != null && !Room.ItIsIntro) // We don't want to do the fade in of intro, because of SeamDrawer
            {
                // Add a listener for when the fade is completed... now we start the room.
                roomFadeEffect.OnFadeCompleted.AddListener(StartRoom);
                // StartRoom runs when the fade ends and unsubscribes itself.
                roomFadeEffect.fadeIn();
            }
            else
            {
                // Inform everyone we don't have any fade, so we tell everyone they are loaded :)
                gm.HandleGameEvent(GameEventType.ROOM_START, null);
                // Without a fade, ROOM_START is raised now and ROOM_LOADED one frame later.
                StartCoroutine(OnRoomLoaded());
            }
        }

        if (ChickensShouldBeSpawned())
        {
            Instantiate(chickenNest, Vector3.zero, Quaternion.identity);
        }

        if (visualizeEnemySpawner)
        {
            LevelManager.Instance.CurrentLevel.EnemySpawnManager.ToggleVisualization(LevelManager.Instance.CurrentRoom);
        }
    }

    /// <summary>
    /// Decide if the first chicken nest should be spawned at the beginning of the level. This happens in the first room.
    /// The spawning will not happen if no chicken nest is specified.
    /// </summary>
    /// <returns></returns>
    bool ChickensShouldBeSpawned()
    {
        // Return false if the chicken nest or the current level is null
        if (chickenNest == null || LevelManager.Instance.CurrentLevel == null)
            return false;

        // Return false if the chickens were spawned already on this floor.
        if (LevelManager.Instance.CurrentRoom.hasSpawnedChickens)
            return false;

        // Return false if this is the boss room
        if (LevelManager.Instance.CurrentRoom.ItIsBossRoom)
            return false;

        // Return true, if this is the first room
        if (LevelManager.Instance.CurrentRoom == LevelManager.Instance.CurrentLevel.FirstRoom)
            return true;

        // Return false all other cases
        return false;

    }

    /// <summary>
    /// Updates the player and updates its building if it's on a new tile.
    /// </summary>
    void Update()
    {
        Player player = LevelManager.Instance.Player;
        if (player == null)
            return;

        // Buildings and the MOVE event are updated only when the player's tile has changed, not
        // every frame.
        if (player.UpdateTile)
        {
            LevelManager levelManager = LevelManager.Instance;
            levelManager.CurrentRoom.UpdateBuildings(player);
            levelManager.OnPlayerEvent(PlayerEventType.MOVE, player);
        }
    }

    /// <summary>
    /// Calls the Destroy() from the SceneManagerBase and removes the OnRoomCleared listener from 
    /// the level manager's room cleared event.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        LevelManager.Instance.RoomClearedEvent.RemoveListener(OnRoomCleared);
        GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);
    }

    /// <summary>
    /// Informs the room (from LevelManager that it is loaded).
    /// </summary>
    /// <returns></returns>
    IEnumerator OnRoomLoaded()
    {
        // Inform everyone, the scene start-up is done
        yield return null;
        // The one-frame wait above makes ROOM_LOADED always come after anything raised in the same
        // frame as the start.
        GameManager.Instance.HandleGameEvent(GameEventType.ROOM_LOADED, null);
    }

    /// <summary>
    /// Given a ressurection item from the adventure data (Angel belt in the past),
    /// the adventure data ressurection item is set to null. 
    /// </summary>
    /// <param name="ressurection_item">The resurection item.</param>
    /// 
    private void RessurectPlayer(IResurrectionItem ressurection_item)
    {
        // Clearing the stored item makes the resurrection apply only once.
        AdventureData.Instance.RessurectionItem = null;
    }

    /// <summary>
    /// Recursive function for getting a random floor tile position given a position in the room.
    /// Meaning that the position returned is a floor tile type and is less (Chebyshev distance norm) than the specified depth. 
    /// If the depth level gets too big, the player spawn position is specified as the floor tile to go to.
    /// </summary>
    /// <param name="tile_x">Tile position x.</param>
    /// <param name="tile_y">Tile position y</param>
    /// <param name="depth">Depth for the distance from the tile in the room.</param>
    /// <returns></returns>
    Point GetRandomFloorTileInNeighborhood(int tile_x, int tile_y, int depth)
    {
        // Depth 0 checks only the given tile. Larger depths search a widening square around it.
        if(depth == 0)
        {
            if (LevelManager.Instance.CurrentRoom.GetTileType(tile_x, tile_y, true) == TileType.FLOOR)
                return new Point(tile_x, tile_y);
        }
        else if(depth < 5) // Search in an area defined by 5 by 5 tiles
        {
            TileType[,] neighbors = LevelManager.Instance.CurrentRoom.MainGrid.GetTileNeighborhood(tile_x, tile_y, depth);
            List<Point> floorTileTable = new List<Point>();
            // Offsets are taken from the array's center: in a 5-wide array middle is 2, so index 0
            // maps to tile_x - 2 and index 4 maps to tile_x + 2.
            int middle = neighbors.GetLength(0) / 2;

            for (int i = 0; i < neighbors.GetLength(0); ++i)
            {
                for (int j = 0; j < neighbors.GetLength(1); ++j)
                {
                    if (neighbors[i, j] == TileType.FLOOR)
                    {
                        floorTileTable.Add(new Point(tile_x + i - middle, tile_y + j - middle));
                    }
                }
            }

            if (floorTileTable.Count > 0)
            {
                return floorTileTable[Random.Range(0, floorTileTable.Count)];
            }
        }
        else
        {
            // From depth 5 on, the search gives up and returns the room's player spawn position,
            // so recursion is at most six calls deep.
            return new Point(LevelManager.Instance.CurrentRoom.PlayerSpawnPosition);
        }

        // The pre-increment passes depth + 1, widening the search by one ring per call.
        return GetRandomFloorTileInNeighborhood(tile_x, tile_y, ++depth);
    }

    /// <summary>
    /// The boss intro routine (coroutine).
    /// </summary>
    /// <param name="room">The current room (or the room object the player is entering).</param>
    /// <returns></returns>
    IEnumerator BossIntroRoutine(Room room)
    {
        BossIntro intro = introAnimationController.gameObject.GetComponent<BossIntro>();

        // Called again here even though Start already set the portrait when it checked for an
        // intro.
        intro.SetPortrait(room);
        introAnimationController.Play("BossEncounter", 0, float.NegativeInfinity);

        AudioManager.Instance.Stop(Utility.Audio.AudioChannelID.Music);
        AudioManager.Instance.Play(Utility.Audio.AudioTrigger.BOSS_INTRO);
        // Waits exactly one play-through of the current intro clip before the boss music starts.
        yield return new WaitForSeconds(introAnimationController.CurrentAnimationClip.length);


        // The boss music doesn't have an intro and is only the loop
        AudioManager.Instance.Play(Utility.Audio.AudioTrigger.MUSIC_BOSS_DIALOG);


        // The boss path raises ROOM_START only after the intro, and does not raise ROOM_LOADED.
        GameManager.Instance.HandleGameEvent(GameEventType.ROOM_START, null);
    }

    /// <summary>
    /// Destroys the main menu on the next frame.
    /// </summary>
    /// <returns></returns>
    IEnumerator DisableMenu()
    {
        // Wait for next frame.
        yield return 0;

        Destroy(mainMenuUI);
    }

    /// <summary>
    /// Handles the game over.
    /// In a battle, the game over panel shows the winner or a draw, fades and the main menu is loaded.
    /// In all other game types, the game over event is raised after two seconds.
    /// </summary>
    /// <param name="living_player">Living player, to be gievn to the game over panel</param>
    /// <returns></returns>
    public IEnumerator GameOver(Player living_player)
    {
        GameType gameType = LevelManager.Instance.GameType;

        switch (gameType)
        {
            case GameType.Battle:
                DeathMatchUIManager uiManager = GetComponent<DeathMatchUIManager>();

                float time = 0.0f;
                float duration = 2.0f;
                // This wait uses Time.deltaTime, so pausing or scaling time stretches it.
                while (time < duration)
                {
                    time += Time.deltaTime;
                    yield return null;
                }

                uiManager.gameOverPanel.SetActive(true);
                Text game_over_text = uiManager.gameOverPanel.GetComponentInChildren<Text>();

                // A null living player is shown as a draw.
                if (living_player != null)
                {
                    game_over_text.text = "PLAYER " + living_player.controllerId + " WINS";
                }
                else
                {
                    game_over_text.text = "DRAW";
                }
                yield return StartCoroutine(uiManager.Fade(4.0f, 0.0f));

                // Loaded only after the fade coroutine has finished.
                SceneManager.LoadScene("MainMenu");
                break;

        default:
            yield return new WaitForSeconds(2.0f);
            GameManager.Instance.HandleGameEvent(GameEventType.GAME_OVER, new GameEventMessage(living_player.gameObject));
            break;
        }
    }

    /// <summary>
    /// Handles the game events raised by the game manager.
    /// </summary>
    /// <param name="type">The game event type.</param>
    /// <param name="msg">The game event message.</param>
    void OnGameEvent(GameEventType type, GameEventMessage msg)
    {
        switch (type)
        {
            // Player: This one came from Player when he died
            case GameEventType.PLAYER_DEATH:
                HandlePlayerDeath(msg.Sender.GetComponent<Player>());
                break;
            case GameEventType.BATTLE_WON:
                LevelManager.Instance.CurrentRoom.Unlock();
                break;
            case GameEventType.PLAYER_EXIT:
                Player player = msg.Sender.GetComponent<Player>();
                // Exit events from senders without a Player component are ignored.
                if(player != null)
                {
                    ExitRoom(player);
                }
                break;
        }
    }

    /// <summary>
    /// Function to be called when the player dies.
    /// </summary>
    /// <param name="player">The player that died.</param>
	public void HandlePlayerDeath(Player player)
    {
        // In single player the player who died is handed on, as GAME_OVER reads its items.
        Player living_player = GameManager.Instance.IsMultiplayer ? null : player;

        // In multiplayer the game is over only when at most one player is alive. With none alive,
        // living_player stays null.
        if (GameManager.Instance.IsMultiplayer)
        {
            int living_player_count = 0;

            // Determine winner
            foreach (Player p in PlayerTable)
            {
                if (p.IsAlive)
                {
                    living_player = p;
                    ++living_player_count;
                }
            }

            // Two or more survivors mean play continues.
            if (living_player_count > 1)
                return;
        }

        StartCoroutine(GameOver(living_player));
    }


    /// <summary>
    /// Unlocks the current room once it is cleared.
    /// </summary>
    void OnRoomCleared()
    {
        LevelManager.Instance.CurrentRoom.Unlock();
    }

    /// <summary>
    /// Starts the room by informing the UI that we start the room.
    /// Also starts the coroutine to inform all the game objects about the game event.
    /// </summary>
    void StartRoom()
    {
        // Unsubscribing stops the later fade-out in ExitRoomAsync from starting the room again.
        roomFadeEffect.OnFadeCompleted.RemoveListener(StartRoom);

        // In battle, ROOM_START waits for the 3-second countdown. Other game types get only
        // ROOM_LOADED here.
        if (LevelManager.Instance.GameType == GameType.Battle)
        {
            UIManager.countdown.OnCountdownComplete.AddListener(OnCountDownComplete);
            UIManager.countdown.StartCountdown(3);
        }
        else
        {
            StartCoroutine(OnRoomLoaded());
        }
    }

    void OnCountDownComplete()
    {
        // The listener is removed so one countdown raises ROOM_START only once.
        UIManager.countdown.OnCountdownComplete.RemoveListener(OnCountDownComplete);
        GameManager.Instance.HandleGameEvent(GameEventType.ROOM_START, null);
    }

    /// <summary>
    /// Exits the current room and starts the next one if it has been specified in the function call.
    /// Has fade out if the fade has been specified in the editor.
    /// </summary>
    /// <param name="player">The player object (jumper).</param>
    /// <param name="next_room">The next room object (that holds an instance of the next room).</param>
    public void ExitRoom(Player player, Room next_room = null)
    {
        StartCoroutine(ExitRoomAsync(player, next_room));
    }

    IEnumerator ExitRoomAsync(Player player, Room next_room)
    {
        // Input is disabled before the scene load starts, so the player cannot act during the
        // exit.
        player.DisableMovement(Player.InputFlags.All, false);
        AsyncOperation async_operation = SceneManager.LoadSceneAsync("Game");
        // Holding activation lets the fade finish before the "Game" scene replaces this one.
        async_operation.allowSceneActivation = false;

        if (roomFadeEffect != null)
        {
            roomFadeEffect.fadeOut();
            while (roomFadeEffect.IsFading)
            {
                yield return null;
            }
        }

        // While activation is held, Unity stops load progress at 0.9, so this is the "ready to
        // activate" check.
        while (async_operation.progress < 0.9f)
        {
            yield return null;
        }

        // The room the player has been in is explored.
        LevelManager.Instance.CurrentRoom.State = RoomState.Explored;

        // Without a target room, the current room decides the exit from the player. Otherwise the
        // given room is used.
        if (next_room == null)
        {
            LevelManager.Instance.CurrentRoom.ExitRoom(player);
        }
        else
        {
            LevelManager.Instance.CurrentRoom.ExitRoom(next_room);
        }

        // Activation comes last, after the current room has handled the exit.
        async_operation.allowSceneActivation = true;
    }
}
