/*
 * Runs an adventure session through the IGameManager contract. Start resets shared singletons for
 * a fresh run, HandleGameEvent sends game-over and finish events to scenes, and End resets potion
 * state. A run starts from cleared AdventureData plus the gold and chickens the profile statistics
 * recorded for the last run. On a game over, the code checks the dead player's passive items and
 * publishes any resurrection items on GameManager so the resurrection screen can offer them.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdventureManager : IGameManager
{
    public AdventureManager()
    {
    }

    /////////////////////////////////////////////////////
    //  IGameManager
    /////////////////////////////////////////////////////

    public string SceneToLoad
    {
        get { return "Game"; }
    }
    public void Start()
    {
        SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");

        LevelManager.Instance.GameType = GameType.Adventure;
        ShamanCall.itWasActivated = false;
        Memento.itWasActivated = false;

        //  We are starting a new run so we need to set some props to their default values
        AdventureData.Instance.Reset();
        // These run after Reset, so the carried-over gold and chickens are applied on top of the
        // freshly reset values.
        AdventureData.Instance.IncreaseValue(PropertyType.GOLD, GameManager.Profile.Statistics.LastRun.RetainedGold);
        AdventureData.Instance.SetValue(PropertyType.CHICKENS, GameManager.Profile.Statistics.LastRun.Chickens);

        // A missing next level is only logged, and Start still completes.
        if (LevelManager.Instance.HasNextLevel == false)
        {
            Debug.LogError("It seems the LevelManager is not properly initialized. Unable to load next level.");
        }
    }

    public void End()
    {
        PotionManager.Reset();
    }

    public bool HandleGameEvent(GameEventType type, GameEventMessage msg)
    {
        switch (type)
        {
            case GameEventType.GAME_OVER:
                Player player = msg.Sender.GetComponent<Player>();
                // A fresh list replaces the previous one on every game over, so only this player's
                // current items are offered.
                GameManager.Instance.ResurrectionItemTable = new List<IResurrectionItem>();

                foreach (Item item in player.Data.Passive.ItemTable)
                {
                    IResurrectionItem resurrectionItem = item as IResurrectionItem;

                    if (resurrectionItem == null)
                        continue;

                    //  Add to our resurrection item collection
                    GameManager.Instance.ResurrectionItemTable.Add(resurrectionItem);
                }

                // With no resurrection item the run is over; with one or more, the resurrection
                // screen loads instead.
                if (GameManager.Instance.ResurrectionItemTable.Count == 0)
                {
                    PersistentUI.Instance.LoadGameScene("GameOverScreen", null, true);
                }
                else
                {
                    PersistentUI.Instance.LoadGameScene("ResurrectionScreen", null, false);
                }
                break;

            // No level is left after the last level's exit: the demo's end screen ends the run.
            case GameEventType.GAME_FINISHED:
                PersistentUI.Instance.LoadMenuScene("DemoEndScreen");
                break;
        }

        // Every event type reports true, whether it was handled or not.
        return true;
    }

    public bool TryGetPropertyInitialValue(PropertyType property_type, out int value)
    {
        // Both health values start at 3, so a run begins at 3 of 3 health. Any other property
        // yields 0 and false.
        switch (property_type)
        {
            case PropertyType.HEALTH_MAXIMUM:
            case PropertyType.HEALTH:
                value = 3;
                break;
            default:
                value = 0;
                return false;
        }

        return true;
    }

    /// <summary>
    /// Builds a new list on each call, holding only the chicken coop.
    /// </summary>
    public List<EquipableItem> GetDefaultPassiveItemTable()
    {
        List<EquipableItem> table = new List<EquipableItem>();

        /// Default Items
        table.Add(
            ItemManager.Instance.GetItem(ItemType.CHICKEN_COOP) as EquipableItem
            );

        return table;
    }
}
