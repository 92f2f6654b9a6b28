/*
 * Unlocks its achievement when the player holds at least five bombs and at least five flames at
 * the same time. Both are tracked from property increase and decrease events.
 */
using UnityEngine;

public class HotShot : LoadoutAchievementGE {
    public HotShot(PlayerProfile player, AchievementId id, string name, string description, ItemType item_to_unlock)
        : base(player, id, name, description, item_to_unlock) {
    }

    /// <summary>
    /// Both flags start false and hold the latest known state; a decrease below five clears its
    /// flag, for example bombs dropping from 5 to 4.
    /// </summary>
    private bool playerHas5Bombs;
    private bool playerHas5Flames;

    protected override void OnGameEvent(GameEvent evt) {
        if (evt.Type == GameEventType.PROPERTY_INCREASE || evt.Type == GameEventType.PROPERTY_DECREASE) {
            PropertyEvent property_evt;
            if (evt.TryCastTo<PropertyEvent>(out property_evt)) {
                switch (property_evt.PropertyType) {
                    case PropertyType.BOMB_MAXIMUM: {
                        playerHas5Bombs = property_evt.After > 4;
                        break;
                    }
                    case PropertyType.BOMB_FLAME_COUNT: {
                        playerHas5Flames = property_evt.After > 4;
                        break;
                    }
                }
            }
        }

        // Checked after every event of any type, not only after property events.
        if (playerHas5Bombs && playerHas5Flames)
        {
            UnlockAchievement();
        }
    }
}
