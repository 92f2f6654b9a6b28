using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using UnityEngine.Serialization;

using EditorName = System.ComponentModel.DisplayNameAttribute;
using Utility;
using Utility.Audio;

/// <summary>
/// A scene for the battle game.
/// Can be shipping defence, deathmatch and most wanted modes.
/// </summary>
public class BattleSceneManager : SceneManagerBase
{
    /// <summary>
    /// Battle settings for either shipping defence, deathmatch or most wanted.
    /// </summary>
    public BattleSettings defaultBattleSettings;
    /// <summary>
    /// Level audio that handles startup level music.
    /// </summary>
    private LevelAudioManager levelAudioManager;
    /// <summary>
    /// If the scene is loaded without a current room and this is set, this script is
    /// disabled and the Start() function of GameManager is called.
    /// </summary>
	public bool startGameManager;
    /// <summary>
    /// The topmost array of content items. Not used at all.
    /// </summary>
    [Tooltip("An array of the contents of the tiles")]
    public ItemType[] destructibleContentsTable;

    /// <summary>
    /// If we start the game with no valid GameManager instance, setup the game with the default battle settings.
    /// Calls the base class Awake, after setting up files to be loaded from the resources.
    /// If the start game manager property is set to true, the GameManager.Start() function is called and this 
    /// script (BattleSceneManager) is disabled. 
    /// </summary>
    protected override void Awake()
    {
        bool new_game = false;

        // A null current room means the scene was opened directly, so P1 and P2 are enabled and
        // the default settings start the game.
        if (LevelManager.Instance.CurrentRoom == null)
        {
            FileHelper.ItReadsFromResources = loadFromResources;
            GameManager.Instance.TogglePlayer(Player.ID.P1);
            GameManager.Instance.TogglePlayer(Player.ID.P2);
            GameManager.Instance.Initialize(GameType.Battle, defaultBattleSettings.InstantiateManager());
            new_game = true;
        }

        // base.Awake runs only after the game manager has been initialized above.
        base.Awake();

        if (new_game && startGameManager)
        {
            // we don't need this script anymore
            // initialization is done in the first call to start
            enabled = false;
            GameManager.Instance.Start();
        }
    }

    /// <summary>
    /// Does the start-up if the battle sceene is loaded.
    /// Starts the level music, distributes the items to the destructible tiles before the battle down
    /// and calls the event RoomStart with the information that all the setup is done (starting the countdown).
    /// </summary>
    protected override void Start()
    {
        base.Start();

        this.levelAudioManager = this.GetComponent<LevelAudioManager>();

        LevelManager.Instance.TogglePostEffect();

        levelAudioManager.PlayLevelMusic();

        // Items are placed under crates before ROOM_START, so they are in place before the
        // countdown.
        DistributeItems();


        GameManager.Instance.HandleGameEvent(GameEventType.ROOM_START, null);
    }

    /// <summary>
    /// This function spawns the items under the destructible tiles.
    /// If no destructibles were generated, nothing happens,
    /// otherwise the items are randomly spawned under the destructible tiles
    /// until either the items or the destructibles run out.
    /// The items are first randomly selected from the drops as items for the destructibles,
    /// and then they are distributed to each of the tile spawners with destructible tiles.
    /// </summary>
    void DistributeItems()
    {
        List<TileSpawner> destructibles = new List<TileSpawner>();

        foreach (TileSpawner spawner in Room.MainGrid.TileSpawnerTable)
        {
            // Empty spawner slots in the grid are skipped.
            if (spawner == null)
                continue;

            if (spawner.TileType == TileType.DESTRUCTIBLE)
                destructibles.Add(spawner);
        }

        List<ItemType> item_table = BattleManager.GenerateDrops(destructibles.Count, GameManager.Instance.PlayerTable.Count);

        while (0 < item_table.Count && 0 < destructibles.Count)
        {
            int spawn_index = UnityEngine.Random.Range(0, destructibles.Count);
            GameObject destructble = destructibles[spawn_index].Instance;

            // A spawner without an instance is dropped without using up an item.
            if (destructble == null)
            {
                destructibles.RemoveAt(spawn_index);
            }
            else
            {
                int item_index = UnityEngine.Random.Range(0, item_table.Count);
                destructble.AddComponent<PickupInstantiator>().Initialize(item_table[item_index]);

                destructibles.RemoveAt(spawn_index);
                item_table.RemoveAt(item_index);
            }
        }
    }
}
