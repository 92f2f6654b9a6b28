/*
 * An achievement that is unlocked for the profile and marked achieved as soon as it is
 * constructed, with no game condition to meet.
 */
using UnityEngine;

public class DefaultLoadout : LoadoutAchievement {

    public DefaultLoadout(PlayerProfile player_profile, AchievementId id,
                          string name, string description, ItemType item_to_unlock)
        : base(player_profile, id, name, description, item_to_unlock, true) {

        player_profile.UnlockAchievement(this);
        ItIsAchieved = true;
    }
}
