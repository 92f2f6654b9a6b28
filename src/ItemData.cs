using Utility;
using Utility.Serialization;
using Utility.Debugging;

using UnityEngine;

public class ItemData : ScriptableObject
{
    public ItemRarityRatio[] itemRarityRatioTable;
    public ItemList[] itemListTable;
    public Potion potionTable;
    public Sprite[] potionSpriteTable;


    /// <summary>
    /// Rolls a random item rarity based on the player luck.
    /// </summary>
    /// <param name="player">The player data to get the rarity chance from.</param>
    /// <returns>The ItemRarityRatio for the player's luck setting. (first entry if there is no player data)</returns>
    public ItemRarityRatio GetItemRarityRatio(Player player)
    {
        if (player == null || player.Data == null)
        {
            return itemRarityRatioTable[0];
        }
        // Luck is used directly as an index, so the table needs an entry for every luck value. A
        // null player or null data uses entry 0.
        return itemRarityRatioTable[(int)player.Data.Luck];
    }

    /// <summary>
    /// Forwards editor validation to each ratio entry. An unset table is skipped.
    /// </summary>
    private void OnValidate()
    {
        if (itemRarityRatioTable == null)
        {
            return;
        }

        foreach (ItemRarityRatio ir in itemRarityRatioTable)
        {
            ir.OnValidate();
        }
    }
}
