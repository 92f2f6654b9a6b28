/*
 * A ScriptableObject list of items that hands out random picks weighted by rarity. OnEnable sorts
 * nothing yet; it only creates one empty bucket per rarity. UpdateItemRarityTable fills those
 * buckets from the table, skipping excluded, already-owned or unrated items. GetRandomItem then
 * asks an ItemRarityRatio for a rarity among the non-empty buckets and removes one item from that
 * bucket. The isDirty flag decides whether the buckets are rebuilt before a draw.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemList : ScriptableObject
{
    /// <summary>
    /// The item entries edited in the inspector; OnEnable reads its Count, so it must be assigned
    /// for the asset to load.
    /// </summary>
    [SerializeField] private List<ItemListItem> itemTable;

    [Header("Item Rarity Ratio")]
    [SerializeField] private bool itOverridesRatio;
    [SerializeField] private bool ignoreLuck;
    /// <summary>
    /// Indexed by the player's Luck value in GetItemRarityRatio, so it needs an entry for every
    /// luck level that can occur.
    /// </summary>
    [SerializeField] private ItemRarityRatio[] itemRarityRatioTable;

    /// <summary>
    /// Runtime buckets keyed by rarity; items are removed from them as they are drawn.
    /// </summary>
    [System.NonSerialized] private Dictionary<ItemRarity, List<Item>> itemRarityTable;
    /// <summary>
    /// Rarities whose bucket is non-empty, in the order each first received an item; this is the
    /// only set GenerateRarity may choose from.
    /// </summary>
    [System.NonSerialized] private List<ItemRarity> availableRarityTable;
    /// <summary>
    /// True when the buckets may be stale and must be rebuilt before the next single draw.
    /// </summary>
    [System.NonSerialized] private bool isDirty = true;

    /// === PROPERTIES ======================================================
    /// Returns the name of this list
    public string Name => name;

    /// Returns the item table belonging to this list
    public List<ItemListItem> ItemTable => itemTable;

    /// Returns true if this custom rarity ratio table overrides the manager's
    public bool ItOverridesRatio => itOverridesRatio;

    /// === METHODS =========================================================    
    private void OnValidate()
    {
        if (itemTable != null)
        {
            foreach (ItemListItem item in itemTable)
            {
                item.OnValidate();
            }
        }

        if (itemRarityRatioTable != null)
        {
            foreach (ItemRarityRatio item_rarity_ratio in itemRarityRatioTable)
            {
                item_rarity_ratio.OnValidate();
            }
        }
    }

    private void OnEnable()
    {
        // Each entry builds its modifier table before any rarity is computed.
        for (int item_index = 0; item_index < itemTable.Count; item_index++)
        {
            itemTable[item_index].Initialize();
        }

        itemRarityTable = new Dictionary<ItemRarity, List<Item>>(5);
        itemRarityTable.Add(ItemRarity.COMMON, new List<Item>(itemTable.Count));
        itemRarityTable.Add(ItemRarity.UNCOMMON, new List<Item>(itemTable.Count));
        itemRarityTable.Add(ItemRarity.RARE, new List<Item>(itemTable.Count));
        itemRarityTable.Add(ItemRarity.VERY_RARE, new List<Item>(itemTable.Count));
        itemRarityTable.Add(ItemRarity.EXTREMELY_RARE, new List<Item>(itemTable.Count));

        availableRarityTable = new List<ItemRarity>(5);
    }

    public ItemRarityRatio GetItemRarityRatio(PlayerData player_data)
    {
        if (ignoreLuck || player_data == null)
        {
            // Index 0 is the luck-independent ratio used when luck is ignored or there is no
            // player data.
            return itemRarityRatioTable[0];
        }
        else
        {
            return itemRarityRatioTable[(int)(Property)player_data.Luck];
        }
    }

    public void AddItem(ItemType item_type)
    {
        if (item_type == ItemType.NONE)
        {
            return;
        }

        // The entry wraps a fresh instance from the manager; a missing type yields an entry with a
        // null item.
        ItemListItem item = new ItemListItem(ItemManager.Instance.GetItem(item_type));

        if (itemTable == null)
        {
            itemTable = new List<ItemListItem>();
        }

        itemTable.Add(item);
    }

    public List<Item> GetRandomItems(PlayerData player_data, int count, ItemRarityRatio item_rarity_ratio, List<Item> excluded_item_table)
    {
        // Rebuilds once for the whole batch.
        UpdateItemRarityTable(player_data, excluded_item_table);

        List<Item> items = new List<Item>(count);

        for (int item_index = 0; item_index < count; item_index++)
        {
            // Clearing the flag before every draw stops GetRandomItem from rebuilding the buckets.
            // Drawn items therefore stay removed, and a batch never repeats an item.
            isDirty = false;
            Item item = GetRandomItem(player_data, item_rarity_ratio, excluded_item_table);
            if (item == null)
            {
                // Stops early when no rarity is left, so the result can hold fewer than count
                // items.
                break;
            }
            items.Add(item);
        }

        return items;
    }

    public Item GetRandomItem(PlayerData player_data, ItemRarityRatio item_rarity_ratio, List<Item> excluded_item_table = null)
    {
        if (isDirty)
        {
            UpdateItemRarityTable(player_data, excluded_item_table);
        }

        if (itOverridesRatio == true)
        {
            // A list with its own ratio ignores the caller's ratio and picks by luck from its own
            // table.
            item_rarity_ratio = GetItemRarityRatio(player_data);
        }

        ItemRarity rarity = item_rarity_ratio.GenerateRarity(availableRarityTable);

        if (rarity == ItemRarity.NONE)
        {
            // NONE means no available rarity or all weights zero, so nothing can be drawn.
            return null;
        }

        List<Item> item_table = itemRarityTable[rarity];
        int item_index = UnityEngine.Random.Range(0, item_table.Count);
        Item item = item_table[item_index];
        // Removal makes the draw without replacement until the next rebuild.
        item_table.RemoveAt(item_index);

        if (item_table.Count == 0)
        {
            // An empty bucket must leave the available list, or GenerateRarity could pick a rarity
            // with nothing in it.
            availableRarityTable.Remove(rarity);
        }

        // Marks the buckets stale, so a later standalone call starts from the full table again.
        isDirty = true;

        return item;
    }

    public void UpdateItemRarityTable(PlayerData player_data, List<Item> excluded_item_table = null)
    {
        // All five buckets are emptied in place, keeping the same list objects that the dictionary
        // holds.
        itemRarityTable[ItemRarity.COMMON].Clear();
        itemRarityTable[ItemRarity.UNCOMMON].Clear();
        itemRarityTable[ItemRarity.RARE].Clear();
        itemRarityTable[ItemRarity.VERY_RARE].Clear();
        itemRarityTable[ItemRarity.EXTREMELY_RARE].Clear();
        availableRarityTable.Clear();

        foreach (ItemListItem item in itemTable)
        {
            if (IsExcluded(item, excluded_item_table))
            {
                continue;
            }

            ItemRarity rarity = item.ComputeItemRarity(player_data);

            if (rarity == ItemRarity.NONE)
            {
                // NONE marks an item the player already owns or one whose modifiers rule it out;
                // it joins no bucket.
                continue;
            }

            List<Item> item_table = itemRarityTable[rarity];

            if (item_table.Count == 0)
            {
                // Recording the rarity only on a bucket's first item keeps availableRarityTable
                // free of duplicates.
                availableRarityTable.Add(rarity);
            }

            item_table.Add(item.Item);
        }

        isDirty = false;
    }

    private bool IsExcluded(ItemListItem item, List<Item> excluded_item_table)
    {
        // A null exclusion list means nothing is excluded.
        if (excluded_item_table == null)
        {
            return false;
        }

        for (int item_index = 0; item_index < excluded_item_table.Count; item_index++)
        {
            // Exclusion matches by item type, not by reference, so any instance of the same type
            // counts.
            if (item.IsOfSameType(excluded_item_table[item_index]) == true)
            {
                return true;
            }
        }

        return false;
    }
}
