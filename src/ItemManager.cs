/*
 * A scene-persistent singleton that owns the item templates and hands out fresh copies. Awake
 * keeps the first instance, destroys any later ones, and builds per-category pools from the
 * unlocked items. Items are found by type, drawn from named item lists, or drawn from the bronze,
 * silver and gold shop lists. A failed category draw falls back one tier at a time. Pickups wrap a
 * chosen item with its maximum count.
 */
using Fx;
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : MonoBehaviour
{
	[Header("Items")]
	public Item[] items;
	[Header("ItemLists")]
	public ItemList[] itemLists;

	[Header("Rarity")]
	public ItemRarityRatio[] rarities;

	[Header("Shop")]
	public ItemList bronzeItems, silverItems, goldItems;

	/// <summary>
	/// Working copy of the items array that every lookup and pool reads.
	/// </summary>
	private Item[] itemTable;
	/// <summary>
	/// One pool per item category, created as unlocked items are added.
	/// </summary>
	private List<ItemPool> itemPoolTable;

	public static ItemManager Instance { get; private set; }

	private void OnValidate()
	{
		if (rarities != null)
		{
			foreach (ItemRarityRatio item_rarity_ratio in rarities)
			{
				item_rarity_ratio.OnValidate();
			}
		}
	}

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;

			DontDestroyOnLoad(gameObject); // Keep the object alive when loading new scenes

			// Only the surviving instance builds its tables, so the pools are built once per run.
			Initialize(string.Empty);
		}
		else
		{
			Destroy(gameObject); // If another instance already exists, destroy this one
		}
	}

	public void Initialize(string item_resources_path)
	{
		itemTable = items;
		itemPoolTable = new List<ItemPool>();
		// Every template goes through AddItemToPool; locked ones are skipped there.
		foreach (Item item in itemTable)
		{
			AddItemToPool(item);
		}
	}

	public ItemRarityRatio GetItemRarityRatio(PlayerData player_data)
	{
		if (player_data == null)
		{
			// Without player data, the first ratio is used.
			return rarities[0];
		}
		else
		{
			// Luck selects the ratio, so rarities needs one entry per possible luck value.
			return rarities[(int)(Property)player_data.Luck];
		}
	}

	public Item GetItem(ItemType item_type)
	{
		foreach (Item item in itemTable)
		{
			if (item.Type == item_type)
			{
				// Returns a new copy of the first template with that type, so changes to the
				// result never touch the template; null when no template matches.
				return Instantiate(item);
			}
		}

		return null;
	}

    public Item GetItem(PlayerData player_data, ItemCategory item_category, bool is_in_shop, List<Item> exlcuded_item_table = null)
    {
        // A failed draw from the requested tier falls to the next lower one. For example, Gold
        // tries the gold list, then silver, then bronze, and gives null if all three are
        // exhausted.
        if (TryGetItemFromListByCategory(item_category, player_data, is_in_shop, out Item item, exlcuded_item_table) == true)
        {
            return item;
        }
        else
        {
            switch (item_category)
            {
                case ItemCategory.Gold:
                    return GetItem(player_data, ItemCategory.Silver, is_in_shop, exlcuded_item_table);

                case ItemCategory.Silver:
                    return GetItem(player_data, ItemCategory.Bronze, is_in_shop, exlcuded_item_table);

                case ItemCategory.Bronze:
                    return null;

                default:
                    // Categories other than the three tiers return the KEY template itself rather
                    // than a copy, and throw if no KEY template exists.
                    foreach (Item bronze_item in itemTable)
                    {
                        if (bronze_item.Type == ItemType.KEY)
                        {
                            return bronze_item;
                        }
                    }

                    throw new System.Exception("Whoops!");
            }
        }
    }

    public bool TryGetItemFromList(PlayerData player_data, string list_name, out Item item)
	{
		// Only the first list with a matching name is used; no match returns false with a null
		// item.
		foreach (ItemList item_list in itemLists)
		{
			if (item_list.Name == list_name)
			{
				return TryGetItemFromList(player_data, item_list, out item, null);
			}
		}

		item = null;
		return false;
	}

	public bool TryGetItemFromList(PlayerData player_data, ItemList item_list, out Item item, List<Item> excluded_item_table = null)
	{
		// The manager's luck-based ratio is passed in, but a list that overrides ratios replaces
		// it with its own.
		Item item_from_table = item_list.GetRandomItem(player_data, GetItemRarityRatio(player_data), excluded_item_table);

		if (item_from_table == null)
		{
			item = null;
			return false;
		}

		// The list hands back its stored item, so it is copied here before going to the caller.
		item = Instantiate(item_from_table);
		return true;
	}

	public bool TryGetItemsFromList(PlayerData player_data, string list_name, int amount, out List<Item> item_table)
	{
		foreach (ItemList item_list in itemLists)
		{
			if (item_list.Name == list_name)
			{
				List<Item> random_item_table = item_list.GetRandomItems(player_data, amount, GetItemRarityRatio(player_data), null);

				// The batch counts as a failure if the list ran out before amount items were
				// drawn.
				if (random_item_table == null || random_item_table.Count < amount)
				{
					break;
				}

				item_table = new List<Item>();
				// The drawn items are moved into a new list without being instantiated, unlike
				// single draws.
				foreach (Item item in random_item_table)
				{
					item_table.Add(item);
				}

				return true;
			}
		}

		item_table = null;
		return false;
	}

	public Pickup GetItemPickup(ItemType item_type, bool attach_collider = false)
	{
		return GetItemPickup(GetItem(item_type), attach_collider);
	}

	public Pickup GetItemPickup(ItemCategory item_category, PlayerData player_data = null, bool attach_collider = false)
	{
		// Category pickups always draw as if in the shop.
		return GetItemPickup(GetItem(player_data, item_category, true), attach_collider);
	}

	private bool TryGetItemFromListByCategory(ItemCategory item_category, PlayerData player_data, bool is_in_shop, out Item item, List<Item> excluded_item_table = null)
	{
		switch (item_category)
		{
			case ItemCategory.Bronze:
				if (TryGetItemFromList(player_data, bronzeItems, out item, excluded_item_table) == true)
				{
					return true;
				}
				break;

			case ItemCategory.Silver:
				if (TryGetItemFromList(player_data, silverItems, out item, excluded_item_table) == true)
				{
					return true;
				}
				break;

			case ItemCategory.Gold:
				if (TryGetItemFromList(player_data, goldItems, out item, excluded_item_table) == true)
				{
					return true;
				}
				break;
		}

		item = null;
		return false;
	}

	private bool TryGetItemByCategory(ItemCategory item_category, Player player, bool is_in_shop, out Item item)
	{
		switch (item_category)
		{
			case ItemCategory.Bronze:
				if (player != null)
				{
					// For a bronze draw with a player, low stats get a chance at a matching boost,
					// checked in order. Health below 2 has a 50% chance of a health pouch.
					// Otherwise flame count below 2 has a 25% chance of a flame-up, then bomb
					// maximum below 2 has a 25% chance of a bomb-up.
					if (player.Data.HealthProperties.Health.Value < 2 && Random.Range(0, 100) < 50)
					{
						item = GetItem(ItemType.HEALTH_POUCH); // Nice item to have
						return true;
					}

					if ((int)player.Data.Bomb.FlameCount < 2 && Random.Range(0, 100) < 25)
					{
						item = GetItem(ItemType.FLAME_UP);
						return true;
					}

					if ((int)player.Data.Bomb.BombMaximum < 2 && Random.Range(0, 100) < 25)
					{
						item = GetItem(ItemType.BOMB_UP);
						return true;
					}
				}

				// Outside the shop there is then a 50% chance of a coin or a key, split evenly:
				// 25% each overall.
				if (is_in_shop == false && Random.Range(0, 100) < 50)
				{
					if (Random.Range(0, 100) < 50)
					{
						item = GetItem(ItemType.GOLD_COIN); // Ever useful
					}
					else
					{
						item = GetItem(ItemType.KEY);
					}
					return true;
				}
				break;
		}

		// Otherwise the first pool with that category supplies the item, and the result is copied.
		foreach (ItemPool item_pool in itemPoolTable)
		{
			if (item_pool.Category == item_category)
			{
				item = Instantiate(item_pool.GetItem());
				return true;
			}
		}

		Debug.LogWarning("No item found in cate: " + item_category);
		item = null;
		return false;
	}

	public Pickup GetItemPickup(Item item, bool attach_collider = false)
	{
		Pickup pickup = PickupManager.Instance.GetPickup(item);
		pickup.SetItem(item, item is EquipableItem ? ((EquipableItem)item).max : 1, null, attach_collider);
		return pickup;
	}

	private void AddItemToPool(Item item)
	{
		// Locked items never enter any pool.
		if (item.isUnlocked == false)
		{
			return;
		}

		foreach (ItemPool item_pool in itemPoolTable)
		{
			// An existing pool takes the item only if its category matches.
			if (item_pool.AddItem(item) == true)
			{
				return;
			}
		}

		// No pool matched, so a new one is opened for this item's category.
		ItemPool new_item_pool = new ItemPool((StringSerializedEnum<ItemCategory>)item.itemCategory);
		new_item_pool.AddItem(item);
		itemPoolTable.Add(new_item_pool);
	}
}

/// <summary>
/// Holds every unlocked item of one category, plus the subset that has not been drawn yet.
/// </summary>
public class ItemPool
{
    /// <summary>
    /// All items ever added; used to refill availableItemTable once it empties.
    /// </summary>
    private List<Item> itemPool;
    private List<Item> availableItemTable;

    public ItemPool(ItemCategory category)
    {
        Category = category;
        itemPool = new List<Item>();
        availableItemTable = new List<Item>();
    }

    public ItemCategory Category { get; private set; }
    /// <summary>
    /// Counts a null available list as empty.
    /// </summary>
    public bool IsEmpty => availableItemTable == null || availableItemTable.Count == 0;

    public bool AddItem(Item item)
    {
        if (item.isUnlocked == true && (StringSerializedEnum<ItemCategory>)item.itemCategory == Category)
        {
            itemPool.Add(item);
            if (item.isUnlocked == true)
            {
                availableItemTable.Add(item);
            }
            return true;
        }
        return false;
    }

    public Item GetItem(int depth = 0)
    {
        // Gives up after 10 draws in a row that hit items the adventure already holds.
        if (depth == 10)
        {
            throw new System.NotSupportedException("No more items available in category: " + Category);
        }

        Item item;

        switch (Category)
        {
            case ItemCategory.Bronze:
                // Bronze draws with replacement: nothing is removed, and the list is not checked
                // for being empty first.
                return availableItemTable[UnityEngine.Random.Range(0, availableItemTable.Count)];

            default:
                if (IsEmpty == true)
                {
                    // Other tiers refill from the full pool once every item has been drawn, then
                    // draw without replacement.
                    availableItemTable.AddRange(itemPool);
                }

                int item_index = UnityEngine.Random.Range(0, availableItemTable.Count);
                item = availableItemTable[item_index];
                availableItemTable.RemoveAt(item_index);

                if (AdventureData.Instance.ItHoldsItem((StringSerializedEnum<ItemType>)item.itemType) == true)
                {
                    // An item already held in the adventure is dropped from the available list,
                    // and the draw repeats one level deeper.
                    return GetItem(depth += 1);
                }
                
                return item;
        }
    }
}
