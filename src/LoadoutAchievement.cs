/*
 * Base classes for achievements that unlock an item. LoadoutAchievement looks up the item and its
 * icon, records whether the item equips a special, and registers an already achieved achievement
 * with the profile at construction. Its unlock step registers the achievement with the profile and
 * returns true. LoadoutAchievementGE adds a listener on the global game event dispatcher while
 * unachieved, removes it at game manager end or on unlock, and leaves event handling to
 * subclasses.
 */
using UnityEngine;
using Utility.Localization;

public abstract class LoadoutAchievement : AchievementBase {
    public LoadoutAchievement(PlayerProfile player_profile, AchievementId id,
                              string name, string description, ItemType item_to_unlock,
                              bool it_dispatches_game_event = true)
        : base(player_profile, id, name, description, null) {
        
        this.Item = ItemManager.Instance.GetItem(item_to_unlock);
        this.Icon = this.Item.icon;

        EquipableItemEquiper item = this.Item as EquipableItemEquiper;
        this.ItEquipsSpecial = (item != null) && item.equipsSpecial;

        itDispatchesGameEvent = it_dispatches_game_event;
        // An achievement that is already achieved when constructed is registered with the profile
        // at once.
        if (ItIsAchieved) {
            player_profile.UnlockAchievement(this);
        }
    }

    public Item Item { get; private set; }
    
    public bool ItEquipsSpecial { get; private set; }
    
    public virtual void UnlockAchievementByCheat() {
        UnlockAchievement();
    }

    protected override bool UnlockAchievementSpecific() {
        PlayerProfile.UnlockAchievement(this);
        return true;
    }
}

public abstract class LoadoutAchievementGE : LoadoutAchievement {

    public LoadoutAchievementGE(PlayerProfile player, AchievementId id,
                              string name, string description, ItemType item_to_unlock)
        : base(player, id, name, description, item_to_unlock, true) {
    }

    public override void OnGameManagerStart() {
        if (!ItIsAchieved) {
            GameEvent.Dispatcher.AddListener(OnGameEvent);
        }
    }

    public override void OnGameManagerEnd() {
        if (!ItIsAchieved) {
            GameEvent.Dispatcher.RemoveListener(OnGameEvent);
        }
    }

    protected abstract void OnGameEvent(GameEvent evt);

    /// <summary>
    /// Removing the listener on unlock stops further events from reaching the handler;
    /// OnGameManagerEnd skips removal once achieved and relies on this step.
    /// </summary>
    protected override bool UnlockAchievementSpecific() {
        if (base.UnlockAchievementSpecific()) {
            GameEvent.Dispatcher.RemoveListener(OnGameEvent);
            return true;
        }
        return false;
    }
}
