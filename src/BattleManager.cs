/*
 * Abstract base for battle game modes, driven through HandleGameEvent by whatever forwards game
 * events to it. Initialize hands the level info from the settings to LevelManager, and Start runs
 * NextRound, which clears the living players and resets AdventureData and LevelManager. During a
 * round, registered pickup spawn tiles are seeded at ROOM_START and refilled on pickup.
 * PLAYER_KILLED drops one of the dead player's items near their spawn tile, and
 * BATTLE_SPAWN_DESTRUCTIBLES drops destructible tiles onto free floor tiles while the game is
 * paused. Subclasses end a round through RoundFinished, which either calls HandleRoundFinished at
 * once or waits for detonating explosives and then calls EvaluateWinner.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.Serialization;
using UnityEngine;

using EditorName = System.ComponentModel.DisplayNameAttribute;
using DebugName = System.Diagnostics.ConditionalAttribute;
using Utility;
using Utility.Audio;
using I2.Loc;

/// <summary>
/// This class defines the general base of a battle game.
/// Inherited classes of this class should be thought of as
/// 'Game Modes' or something similar to that.
/// </summary>
public abstract class BattleManager : IGameManager, ILocalizationParamsManager
{
    /// <summary>
    /// Collection of living players.
    /// </summary>
	public List<Player> LivingPlayers { get; private set; }

    /// <summary>
    /// Gets the total tile count of a floor (the attainable level floor tile count).
    /// </summary>
    public int PlayTileCount { get; protected set; }
    /// <summary>
    /// Level information about the battle (string paths to the rooms).
    /// </summary>
    private LevelInfo levelInfo;
    private int playerLives;
    /// <summary>
    /// A flag if the round is finished. This is used in the event of two players getting killed at
    /// the same time.
    /// </summary>
    protected bool roundFinished;
    /// <summary>
    /// Tiles of every registered pickup spawner, filled in step with pickupSpawnerTable at
    /// registration. It is never shrunk afterwards, so GetEmptyTiles can exclude every spawner
    /// tile, even those currently holding an item.
    /// </summary>
    private List<Point> pickupSpawnerTileTable;
    /// <summary>
    /// Pool of registered spawners that currently hold no item. It stays null until the first
    /// BATTLE_REGISTER_SPAWNER event, so every reader checks for null or runs only after
    /// registration.
    /// </summary>
    private List<PickupSpawnTile> pickupSpawnerTable;
    /// <summary>
    /// Battle settings - deathmatch, mostwanted, etc.
    /// </summary>
    public BattleSettings Settings { get; private set; }

    /// <summary>
    /// True if time is out.
    /// </summary>
    public bool TimeOut { get; private set; }
    /// <summary>
    /// UI Battle, which extends UIIngame which extends UIOverlay.
    /// </summary>
    public UIBattle UI { get; private set; }



    public string SceneToLoad { get { return "Battle"; } }


    /// <summary>
    /// Always null; the level comes from the LevelInfo handed to LevelManager in Initialize.
    /// </summary>
    public LoadLevelJob LevelToLoad { get { return null; } }

    public BattleManager()
    {
        LivingPlayers = new List<Player>();
    }

    /// <summary>
    /// Initializes the battle manager. It informs the level manager about the level (room) info stored
    /// in the settings.
    /// </summary>
    /// <param name="settings">Battle game mode settings that specify which level info to take.</param>
	public virtual void Initialize(BattleSettings settings)
    {
        // Settings is stored even when null; only the level hand-off is skipped in that case.
        Settings = settings;

        if (settings != null)
        {
            LevelManager.Instance.Initialize(new LevelInfo[] {settings.levelInfo});
        }
        else
        {
            Debug.Log("No settings found for GameType.Battle");
        }

        TimeOut = false;
    }

    /// <summary>
    /// Calls the NextRound function.
    /// </summary>
    public virtual void Start()
    {
        // Each start is a new round, so Restart also passes through NextRound.
        NextRound();
    }

    public virtual void StartRoom()
    {

    }

    public virtual void Restart()
    {
        Start();
    }

    /// <summary>
    /// Calls the end method.
    /// </summary>
    public void End(RunEvent.EndType end_type)
    {
        // The end type is ignored; every ending goes through the parameterless End that subclasses
        // override.
        End();
    }


    /// <summary>
    /// Function left in empty for override by other battle game modes.
    /// </summary>
    public virtual void End()
    {

    }

    /// <summary>
    /// Event handler for the game event calls.
    /// </summary>
    /// <param name="evt">Event type that was called.</param>
    /// <param name="msg">Event message that (passes the payload) was called with.</param>
    /// <returns>False for a killed player, otherwise true.</returns>
    public virtual bool HandleGameEvent(GameEventType evt, GameEventMessage msg)
    {
        // Only PLAYER_KILLED returns false; every other event, handled or not, returns true.
        switch (evt)
        {
            case GameEventType.ROOM_START:
                // UI is resolved here, so it is null until the first ROOM_START, and
                // SpawnDestructibles' message display relies on this having run.
                UI = IngameUI.Instance as UIBattle;

                if (pickupSpawnerTable != null)
                {
                    // Seeds one fewer item than there are players, each on a randomly chosen
                    // spawner that leaves the pool. Example: 4 players and 5 registered spawners
                    // give 3 items and leave 2 empty spawners in the pool. With a single player
                    // nothing is seeded.
                    for (int i = 0; i < GameManager.Instance.PlayerTable.Count - 1 && 0 < pickupSpawnerTable.Count; ++i)
                    {
                        int index = UnityEngine.Random.Range(0, pickupSpawnerTable.Count);
                        SpawnItem(pickupSpawnerTable[index]);
                        pickupSpawnerTable.RemoveAt(index);
                    }
                }

                UI.uiBattleStartTimer.gameObject.SetActive(true);

                Debug.Log("Play tile count: " + TileHelper.GetPlayTileCount(LevelManager.Instance.CurrentRoom));

                break;
            case GameEventType.COUNTDOWN_FINISHED:
                // The round timer starts only when a time is set and the mode is not last man
                // standing, which offers no timer.
                if (Settings.timer > 0 && Settings.gameType != BattleMode.LastManStanding)
                    UnityEngine.Object.FindObjectOfType<UIBattleTimer>().StartTimer(Settings.timer);
            break;
            // A sender without a PickupSpawnTile is ignored, and a spawner that registers twice is
            // kept only once.
            case GameEventType.BATTLE_REGISTER_SPAWNER:
                PickupSpawnTile pickup_spawner = msg.Sender.GetComponent<PickupSpawnTile>();

                if (pickup_spawner == null)
                    break;

                if (pickupSpawnerTable == null)
                {
                    pickupSpawnerTable = new List<PickupSpawnTile>();
                    pickupSpawnerTileTable = new List<Point>();
                }

                if (pickupSpawnerTable.Contains(pickup_spawner))
                    break;

                pickupSpawnerTable.Add(pickup_spawner);
                pickupSpawnerTileTable.Add(pickup_spawner.Tile);

                break;
            case GameEventType.PLAYER_SPAWN:
                Player player = msg.Sender.GetComponent<Player>();
                // Duplicate spawn events do not add the same player twice.
                if (!LivingPlayers.Contains(player))
                {
                    LivingPlayers.Add(player);
                }
                break;
            // The message must convert to a PlayerEventMessage for items to drop, but false is
            // returned either way.
            case GameEventType.PLAYER_KILLED:
                PlayerEventMessage death_msg;
                if(msg.As<PlayerEventMessage>(out death_msg))
                {
                    SpawnItemsOnDeath(death_msg.Sender);
                }
                return false;

            case GameEventType.BATTLE_TIMER_START:
                TimeOut = false;
                break;

            case GameEventType.BATTLE_TIMER_END:
                TimeOut = true;
                break;
            case GameEventType.BATTLE_SPAWN_DESTRUCTIBLES:
                if(!roundFinished)
                {
                    Debug.Log("SpawnDestructibles");
                    Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.MP_GERONIMO);
                    // The count is 20 to 35 percent of PlayTileCount, rounded up. Example:
                    // PlayTileCount 100 with a roll of 0.271 gives ceil(27.1) = 28 tiles. The
                    // coroutine is handed to the message display together with the text key.
                    UI.message.Show("BATTLE_SPAWN_DESTRUCTIBLES", false, this.SpawnDestructibles(Mathf.CeilToInt(UnityEngine.Random.Range(0.2f, 0.35f) * PlayTileCount)));
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Drops at most item_count items, which is fixed at 1, chosen from the pickup list, a
    /// non-plain bomb, the special and the ability items. Positions come from the floor tiles
    /// within radius 3 of the player's spawn tile, not their current tile.
    /// </summary>
    protected void SpawnItemsOnDeath(Player player)
    {

        int item_count = 1;
        int random_radius = 3;

        // Build item list
        List<Item> item_list = new List<Item>(player.Data.PickupList);
        TileType[,] tile_array = player.Room.GetTileNeighborhood(player.spawnTile.x, player.spawnTile.y, random_radius);
        List<Point> floor_tile_table = GetFloorTiles(tile_array, random_radius, player);
        // A bomb item of plain BOMB type is not dropped.
        if (player.Data.Bomb.Item != null && player.Data.Bomb.Item.itemType != ItemType.BOMB)
            item_list.Add(player.Data.Bomb.Item);

        if (player.Data.Special.Item != null)
            item_list.Add(player.Data.Special.Item);

        if (player.Data.Ability.ItemTable != null)
        {
            for (int index = 0; index < player.Data.Ability.ItemTable.Count; ++index)
            {
                item_list.Add(player.Data.Ability.ItemTable[index]);
            }
        }

        // With no candidate items, item_count becomes 0 and nothing is dropped.
        if (item_count > item_list.Count)
            item_count = item_list.Count;

        // Get neighbors and floor count
        for (int i = 0; i < item_count; ++i)
        {
            int item_index = UnityEngine.Random.Range(0, item_list.Count);
            Point spawn_position = floor_tile_table[UnityEngine.Random.Range(0, floor_tile_table.Count)];
            PickupSpawner spawner = new PickupSpawner(item_list[item_index].itemType, spawn_position);
            spawner.Initialize(LevelManager.Instance.CurrentRoom);
            spawner.Spawn(LevelManager.Instance.CurrentRoom, null); 
            LevelManager.Instance.CurrentRoom.AddSpawner(spawner);

            // Both the chosen item and the chosen tile are removed, so no item or tile is used
            // twice.
            item_list.RemoveAt(item_index);
            floor_tile_table.Remove(spawn_position);

            if (floor_tile_table.Count == 0)
                break;
        }
    }

    /// <summary>
    /// Starts from all floor tiles of the current room. It then removes registered spawner tiles,
    /// the room's pickup spawner tiles, and the radius 1 neighbourhoods around each player and each
    /// player spawn point, so falling tiles avoid pickups and players.
    /// </summary>
    private List<Point> GetEmptyTiles()
    {
        List<Point> floor_tile_table = new List<Point>();

        Room room = LevelManager.Instance.CurrentRoom;
        floor_tile_table = TileHelper.GetTilesOfType(room, TileType.FLOOR);

        if (pickupSpawnerTileTable != null)
        {
            foreach (Point floor_tile in pickupSpawnerTileTable)
            {
                floor_tile_table.Remove(floor_tile);
            }
        }

        foreach (PickupSpawner pickup_spawner in LevelManager.Instance.CurrentRoom.PickupSpawnerTable)
        {
            floor_tile_table.Remove(pickup_spawner.Tile);
        }

        foreach (Player player in LevelManager.Instance.Players)
        {
            foreach (Point neighbour in TileHelper.GetTilesInNeighborhood(player.Tile, 1))
            {
                floor_tile_table.Remove(neighbour);
            }
        }

        foreach (Point player_spawner in LevelManager.Instance.CurrentRoom.PlayerSpawnPointTable)
        {
            foreach (Point neighbour in TileHelper.GetTilesInNeighborhood(player_spawner, 1))
            {
                floor_tile_table.Remove(neighbour);
            }
        }

        return floor_tile_table;
    }

    public bool TryGetPropertyInitialValue(PropertyType property_type, out int value)
    {
        switch (property_type)
        {
            // HEALTH and HEALTH_MAXIMUM both start at Settings.health; every other property
            // reports false with value 0.
            case PropertyType.HEALTH_MAXIMUM:
            case PropertyType.HEALTH:
                value = Settings.health;
                break;
            default:
                value = 0;
                return false;
        }

        return true;
    }

    public List<EquipableItem> GetDefaultPassiveItemTable()
    {
        List<EquipableItem> item_table = new List<EquipableItem>();
        // The as cast yields null for an item that is not an EquipableItem, and that null is still
        // added.
        item_table.Add(ItemManager.Instance.GetItem(ItemType.ABILITY_PUNCH) as EquipableItem);
        item_table.Add(ItemManager.Instance.GetItem(ItemType.ABILITY_GRAB) as EquipableItem);
        return item_table;
    }

    protected virtual void HandleGameWon(Player.ID player_id)
    {
        UIBattle overlay = UnityEngine.Object.FindObjectOfType<UIBattle>();
        overlay.battleScore.gameObject.SetActive(false);
        // Pressing continue after a win always returns to the MainMenu scene.
        overlay.pressToContinue.AddListener(delegate () {
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        });
    }

    protected void NextRound()
    {
        if (LivingPlayers != null)
        {
            // The list is refilled by PLAYER_SPAWN events as players spawn for the new round.
            LivingPlayers.Clear();
        }

        roundFinished = false;

        AdventureData.Instance.Reset();
        LevelManager.Instance.Reset();
    }

    /// <summary>
    /// The roundFinished guard makes repeated calls harmless, for instance when two players die at
    /// the same time. While waiting for explosives, though, the flag stays false until a subclass
    /// sets it.
    /// </summary>
    protected void RoundFinished(Player last_man_standing)
    {
        if (!roundFinished)
        {
            bool explodable_in_waiting = false;

            foreach (Player p in LivingPlayers)
            {
                p.DisableMovement(Player.InputFlags.All, true);
            }
            // Raised through this manager's own handler, where the base switch has no case for it;
            // subclass overrides may react.
            HandleGameEvent(GameEventType.BATTLE_ROUND_FINISHED, null);

            // In last man standing, a detonated explosive postpones the end of the round. Every
            // other bomb that has a BombFuse child has its fuse interrupted, and in other modes
            // this includes detonated ones.
            foreach (Explosive explodable in Explosive.ExplosiveTable)
            {
                // In last man standing, an explosive that has detonated delays the round end.
                // Every other bomb's fuse is interrupted.
                if (explodable.HasDetonated && Settings.gameType == BattleMode.LastManStanding)
                {
                    explodable_in_waiting = true;
                    continue;
                }

                Bomb bomb = explodable as Bomb;
                if (bomb != null)
                {

                    BombFuse fuse = bomb.GetComponentInChildren<BombFuse>();

                    if (fuse == null)
                        continue;

                    fuse.Interrupt();
                }
            }

            if (explodable_in_waiting)
            {
                // This class is not a MonoBehaviour, so the coroutine is run through GameManager.
                GameManager.StartCoroutine(WaitForExplosives(last_man_standing));
            }
            else
            {
                // The immediate path sets the flag, lets the subclass handle the result and stops
                // the on-screen timer. The waiting path only calls EvaluateWinner later.
                roundFinished = true;
                HandleRoundFinished(last_man_standing);
                UnityEngine.Object.FindObjectOfType<UIBattleTimer>().EndTimer();
            }
        }
    }

    /// <summary>
    /// Polls once per frame until no explosive in Explosive.ExplosiveTable reports HasDetonated.
    /// </summary>
    IEnumerator WaitForExplosives(Player last_man_standing)
    {
        while (true)
        {
            yield return null;
            bool waiting = false;
            foreach (Explosive explosive in Explosive.ExplosiveTable)
            {
                if (explosive.HasDetonated)
                {
                    waiting = true;
                    break;
                }
            }
            if (waiting)
                continue;
            break;
        }

        // check here, because both may have reached a state where
        // the round is finished
        if (!roundFinished)
        {
            // EvaluateWinner runs only if nothing else finished the round during the wait.
            EvaluateWinner();
        }
    }

    protected abstract void HandleRoundFinished(Player last_man_standing);

    protected abstract void EvaluateWinner();

    private void SpawnItem(PickupSpawnTile pickup_spawner)
    {
        ItemType[] item_table;
        // Range(0, 100) < 33 gives a 33 in 100 chance of a movement item; otherwise one of six
        // weapons or special bombs is picked, each equally likely.
        if (UnityEngine.Random.Range(0, 100) < 33)
        {
            item_table = new ItemType[] { ItemType.JUMP, ItemType.ROLL, ItemType.SPEED_BOOST_SMALL, ItemType.BOMB_KICK };
            pickup_spawner.SpawnItem(item_table[UnityEngine.Random.Range(0, item_table.Length)]);
        }
        else
        {
            item_table = new ItemType[] {
                ItemType.COLT,
                ItemType.TRAP,
                ItemType.SHOTGUN,
                ItemType.SPECIAL_MOLOTOV,
                ItemType.SPECIAL_BOMB_POWERNITRO,
                ItemType.SPECIAL_BOMB_NUCLEAR,
            };
            pickup_spawner.SpawnItem(item_table[UnityEngine.Random.Range(0, item_table.Length)]);
        }
        
        pickup_spawner.OnPickup.AddListener(OnPickup);
    }

    /// <summary>
    /// Keeps the number of items on the map constant while moving them around. The emptied spawner
    /// is refilled only when the pool is empty. Otherwise a random free spawner gets the new item
    /// and the emptied one joins the pool.
    /// </summary>
    void OnPickup(PickupSpawnTile pickup_spawner)
    {
        // get listener, spawn randomly
        pickup_spawner.OnPickup.RemoveListener(OnPickup);
        if (pickupSpawnerTable.Count == 0)
        {
            SpawnItem(pickup_spawner);
        }
        else
        {
            int index = UnityEngine.Random.Range(0, pickupSpawnerTable.Count);
            SpawnItem(pickupSpawnerTable[index]);
            pickupSpawnerTable.RemoveAt(index);
            pickupSpawnerTable.Add(pickup_spawner);
        }
    }

    private IEnumerator SpawnDestructibles(int amount)
    {
        Room current_room = LevelManager.Instance.CurrentRoom;

        List<Point> floor_tile_table = GetEmptyTiles();

        List<DestructibleFall> falling_destructible_table = new List<DestructibleFall>();

        // The game stays paused until every falling tile has landed; the matching Unpause is at
        // the end.
        PauseManager.Pause(false);

        // The amount is capped by the number of free tiles, so the random picks below never run
        // out.
        amount = Mathf.Min(amount, floor_tile_table.Count);
        List<TileSpawner> spawners = new List<TileSpawner>(amount);
        // One tile is spawned per frame, and its tile is removed from the free list so no tile is
        // hit twice.
        for (int i = 0; i < amount; ++i)
        {
            // Pick a random floor tile
            int floor_tile_index = UnityEngine.Random.Range(0, floor_tile_table.Count);
            Point floor_tile = floor_tile_table[floor_tile_index];

            // Spawn a destructible tile from a higher position
            TileSpawner spawner = new TileSpawner(TileType.DESTRUCTIBLE, floor_tile.x, floor_tile.y);
            spawner.Initialize(current_room.Tileset.GetTilePrefab(TileType.DESTRUCTIBLE));
            spawner.Spawn(current_room.MainGrid);
            spawners.Add(spawner);

            falling_destructible_table.Add(spawner.Instance.AddComponent<DestructibleFall>());
            LevelManager.Instance.CurrentRoom.MainGrid.SetTileSpawner(spawner, true);

            floor_tile_table.RemoveAt(floor_tile_index);

            // Wait one frame
            yield return null;
        }

        // Drops are generated for a fixed player count of 2, whatever the number of players.
        List<ItemType> item_table = GenerateDrops(spawners.Count, 2);

        // Items go to random falling tiles until either the items or the tiles run out; surplus
        // items are discarded.
        while (0 < item_table.Count && 0 < spawners.Count)
        {
            int spawn_index = UnityEngine.Random.Range(0, spawners.Count);
            int item_index = UnityEngine.Random.Range(0, item_table.Count);

            spawners[spawn_index].Instance.AddComponent<PickupInstantiator>().Initialize(item_table[item_index]);

            spawners.RemoveAt(spawn_index);
            item_table.RemoveAt(item_index);
        }

        // A DestructibleFall counts as landed once it is disabled. The i-- keeps the index on the
        // next element after removal.
        while (falling_destructible_table.Count > 0)
        {
            for (int i = 0; i < falling_destructible_table.Count; ++i)
            {
                if (falling_destructible_table[i].enabled)
                {
                    continue;
                }

                falling_destructible_table.RemoveAt(i--);
            }

            yield return null;
        }

        PauseManager.Unpause(false);
    }

    /// <summary>
    /// Converts neighbourhood array indices to room coordinates, treating index depth as the spawn
    /// tile. Example: depth 3 and spawn tile (10,8) map index (0,0) to (7,5) and index (3,3) to
    /// (10,8), and that tile is then removed.
    /// </summary>
    private List<Point> GetFloorTiles(TileType[,] neighbors, int depth, Player player)
    {
        List<Point> floor_tile_table = new List<Point>();
        for (int x = 0; x < neighbors.GetLength(0); ++x)
        {
            for (int y = 0; y < neighbors.GetLength(1); ++y)
            {
                if (neighbors[x, y] == TileType.FLOOR)
                {
                    int tile_x = player.spawnTile.x - (depth - x);
                    int tile_y = player.spawnTile.y - (depth - y);
                    floor_tile_table.Add(new Point(tile_x, tile_y));
                }
            }
        }
        floor_tile_table.Remove(player.spawnTile);

        return floor_tile_table;
    }

    /// <summary>
    /// The base mode supplies no localization parameter values.
    /// </summary>
    public virtual string GetParameterValue(string Param)
    {
        return null;
    }

    /// <summary>
    /// Base drops number destructible_count / 3, using integer division, alternating between a coin
    /// (25 percent silver 5, else copper 3) and a brown feather. Then each player adds a set of
    /// four items while the count is still below destructible_count.
    /// </summary>
    public static List<ItemType> GenerateDrops(int destructible_count, int player_count)
    {
        List<ItemType> item_table = new List<ItemType>(destructible_count / 2);

        for (int i = 0, n = destructible_count / 3; i < n; ++i)
        {
            if (i % 2 == 0)
            {
                if (UnityEngine.Random.Range(0, 100) < 25)
                {
                    item_table.Add(ItemType.COIN_SILVER_5);
                }
                else
                {
                    item_table.Add(ItemType.COIN_COPPER_3);
                }
            }
            else
            {
                item_table.Add(ItemType.FEATHER_BROWN_5);
            }
        }

        for (int i = 0; i < player_count; ++i)
        {

            // The set of four can overshoot the limit. Example: 10 destructibles and 2 players
            // give 3 base drops, then 7, then 11, and callers stop once the tiles run out.
            if (item_table.Count < destructible_count)
            {
                item_table.Add(ItemType.FEATHER_RED_3);
                item_table.Add(ItemType.FEATHER_BLUE_3);
                item_table.Add(ItemType.TOMATO);
                item_table.Add(ItemType.TIME_BREAD);
            }
            else
            {
                break;
            }
        }

        return item_table;
    }
}
