/*
 * Weighted rarity picker configured in the inspector with one integer weight per rarity.
 * Initialize copies the five weights into a table of rarity–weight pairs. GenerateRarity then
 * builds running totals over only the rarities the caller says are available, and rolls one
 * integer against them.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility.Serialization;

[System.Serializable]
public class StringSerializedItemRarity : StringSerializedEnum<ItemRarity>
{ }

[System.Serializable]
public class ItemRarityRatio
{    
    [SerializeField] private string name = "Come on give it a go!";

    [SerializeField] private int common;
    [SerializeField] private int uncommon;
    [SerializeField] private int rare;
    [SerializeField] private int veryRare;
    [SerializeField] private int extremelyRare;
    
    /// <summary>
    /// Sum of the five weights, recomputed by OnValidate for display in the inspector.
    /// </summary>
    [Space(10)] [SerializeField] private int total;
    
    [System.NonSerialized] private ItemRarityWeight[] itemRarityWeightTable;
    /// <summary>
    /// While true, GenerateRarity rebuilds the weight table from the serialized fields before
    /// rolling.
    /// </summary>
    [System.NonSerialized] private bool itMustInitialize = true;

    struct ItemRarityWeight
    {
        public ItemRarity itemRarity;
        public int weight;
    }

    public void Initialize()
    {
        itemRarityWeightTable = new ItemRarityWeight[5];

        SetItemRarityWeight(0, ItemRarity.COMMON, common);
        SetItemRarityWeight(1, ItemRarity.UNCOMMON, uncommon);
        SetItemRarityWeight(2, ItemRarity.RARE, rare);
        SetItemRarityWeight(3, ItemRarity.VERY_RARE, veryRare);
        SetItemRarityWeight(4, ItemRarity.EXTREMELY_RARE, extremelyRare);

        itMustInitialize = true;
    }

    public void OnValidate()
    {
        total = common + uncommon + rare + veryRare + extremelyRare;
    }

    public ItemRarity GenerateRarity(List<ItemRarity> item_rarity_table)
    {
        // Holds running totals, one per available rarity, in the order the caller listed them.
        List<ItemRarityWeight> item_rarity_weight_table = new List<ItemRarityWeight>(5);
        int total_weight = 0;

        if (itMustInitialize == true)
        {
            Initialize();
        }

        // Example: available [COMMON, RARE] with common 60 and rare 10 gives totals 60 and 70. The
        // roll falls in 0–69, so a value below 60 is COMMON and 60–69 is RARE.
        foreach (ItemRarity rarity in item_rarity_table)
        {
            foreach (ItemRarityWeight item_rarity_weight in itemRarityWeightTable)
            {
                if (item_rarity_weight.itemRarity == rarity)
                {
                    total_weight += item_rarity_weight.weight;
                    break;
                }
            }

            item_rarity_weight_table.Add(new ItemRarityWeight()
            {
                weight = total_weight,
                itemRarity = rarity
            });
        }

        // With no available rarities, or all weights zero, the total is 0, the roll is 0, no total
        // exceeds it, and NONE is returned.
        int random_number = Random.Range(0, total_weight);

        for (int item_rarity_weight_index = 0; item_rarity_weight_index < item_rarity_weight_table.Count; item_rarity_weight_index++)
        {
            if (random_number < item_rarity_weight_table[item_rarity_weight_index].weight)
            {
                return item_rarity_weight_table[item_rarity_weight_index].itemRarity;
            }
        }

        return ItemRarity.NONE;
    }

    private void SetItemRarityWeight(int index, ItemRarity item_rarity, int weight)
    {
        ItemRarityWeight item_rarity_weight = new ItemRarityWeight();
        item_rarity_weight.itemRarity = item_rarity;
        item_rarity_weight.weight = weight;

        // Only indices 0–4 fit the five-entry table; anything larger throws.
        if (index < itemRarityWeightTable.Length)
        {
            itemRarityWeightTable[index] = item_rarity_weight;
        }
        else
        {
            throw new System.NotSupportedException();
        }
    }
}
