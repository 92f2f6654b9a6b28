/*
 * An abstract ScriptableObject strategy that computes an item's rarity from player data and a
 * default rarity.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class ItemRarityModifier : ScriptableObject
{
    public abstract ItemRarity GetItemRarity(PlayerData player_data, ItemRarity default_rarity);
}
