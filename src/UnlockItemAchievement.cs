/*
 * Base for item-reward achievements: it resolves the reward item and its icon from the item type
 * and reports each unlock to the player profile.
 */
using UnityEngine;

public abstract class UnlockItemAchievement : AchievementBase
{
    public UnlockItemAchievement(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
    ) : base(player, id, name, description, null)
    {
        Item = ItemManager.Instance.GetItem(item_to_unlock);
        Icon = Item.icon;

        // Entries that are already achieved re-register with the profile when they are built.
        if (ItIsAchieved)
        {
            player.UnlockAchievement(this);
        }
    }

    public ItemType ItemType { get; private set; }
    public Item Item { get; private set; }

    protected override bool UnlockAchievementSpecific()
    {
        PlayerProfile.UnlockAchievement(this);
        return true;
    }
}
