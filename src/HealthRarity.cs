/*
 * Maps the player's current health fraction to an item rarity, with lower health giving the listed
 * rarities in ascending order.
 */
using UnityEngine;

public class HealthRarity : ItemRarityModifier
{
    public override ItemRarity GetItemRarity(PlayerData player_data, ItemRarity default_rarity)
    {
        // The float cast avoids integer division, which would give 0 below full health. For
        // example, 1 of 5 gives 0.2, which is UNCOMMON; 3 of 5 gives 0.6, which is VERY_RARE; 4 of
        // 5 gives 0.8, which is NONE.
        float ratio = player_data.HealthProperties.Health / (float) player_data.HealthProperties.HealthMaximum;

        if (ratio < 0.25f)
        {
            return ItemRarity.UNCOMMON;
        }
        else if (ratio < 0.50f)
        {
            return ItemRarity.RARE;
        }
        else if (ratio < 0.75f)
        {
            return ItemRarity.VERY_RARE;
        }
        else
        {
            return ItemRarity.NONE;
        }
    }
}
