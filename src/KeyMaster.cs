/*
 * Unlocks its achievement when a key increase leaves the player with more than six keys, that is,
 * seven or more.
 */
using UnityEngine;

public class KeyMaster : LoadoutAchievementGE {

    public KeyMaster(PlayerProfile player, AchievementId id,
                 string name, string description, ItemType item_to_unlock)
        : base(player, id, name, description, item_to_unlock) {
    }
    
    protected override void OnGameEvent(GameEvent evt) {
        PropertyEvent prop_event;
        // Only increases are checked; other events that change the key count never unlock.
        if (evt.Type == GameEventType.PROPERTY_INCREASE && evt.TryCastTo<PropertyEvent>(out prop_event)) {
            if (prop_event.PropertyType == PropertyType.KEYS) {
                if (prop_event.After > 6) {
                    UnlockAchievement();
                }
            }
        }
    }
}
