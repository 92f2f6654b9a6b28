/*
 * Grants special mana sized by the item type of the picked-up object. It disposes the pickup only
 * when the player's value can increase. Otherwise it shows a "full" feedback and leaves the pickup
 * where it is.
 */
using UnityEngine;

using Utility.Serialization;

public class Mana : Item
{
    public const int smallMana = 1;
    public const int mediumMana = 5;
    public const int largeMana = 25;

    public override bool Pickup(Player player, Pickup pickup)
    {
        int manaToGet;
        PropertyType manaToModify = PropertyType.SPECIAL_MANA;

        // As with Gold, the amount is chosen from the pickup's item type: 1, 5 or 25.
        switch (pickup.item.itemType.Value)
        {
            case ItemType.MANA_SMALL:
                manaToGet = smallMana;
                break;

            case ItemType.MANA_MEDIUM:
                manaToGet = mediumMana;
                break;

            case ItemType.MANA_LARGE:
                manaToGet = largeMana;
                break;

            default:
                Debug.LogWarning("Only ItemType MANA_SMALL, MANA_MEDIUM and MANA_MEDIUM can modify Poperty.SPECIAL_MANA");
                return false;

        }

        if (player.Data.IncreaseValue(manaToModify, manaToGet))
        {
            pickup.Dispose();
            return true;
        }
        else
        {
            // When IncreaseValue returns false, the pickup is not disposed, so the player can
            // collect it later.
            FeedbackManager.Instance.SpawnFeedbackFull(manaToModify, player, player.transform.position);
            return false;
        }
    }
}
