/*
 * Always rates the item COMMON, ignoring the player data and the default rarity.
 */
using UnityEngine;

public class GoldRarity : ItemRarityModifier
{
    public override ItemRarity GetItemRarity(PlayerData player_data, ItemRarity default_rarity)
    {
        return ItemRarity.COMMON;
    }
}
