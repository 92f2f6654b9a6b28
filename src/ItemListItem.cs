/*
 * One entry of an item list. It pairs an Item with a rarity that is either taken from the item or
 * overridden here, plus a set of rarity modifiers. OnValidate keeps the inspector label and rarity
 * in step with the item. Initialize gathers the modifiers into a runtime table. ComputeItemRarity
 * uses that table, together with the player's held items, to give the rarity the list buckets the
 * item under.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility.Serialization;

[System.Serializable]
public class ItemListItem
{
    /// <summary>
    /// Inspector label, rebuilt by OnValidate as "item name -&gt; rarity".
    /// </summary>
    [HideInInspector] public string name = "Set an Item";

    [SerializeField] private Item item;
    [SerializeField] private ItemRarity itemRarity = ItemRarity.NONE;
    [SerializeField] private bool itOverridesItemRarity;
    [SerializeField] private bool itOverridesItemRarityModifier;
    [SerializeField] private ItemRarityModifier[] itemRarityModifiers;

    [System.NonSerialized] private bool itIsInitialized;
    /// <summary>
    /// Runtime combination of the item's own modifier and this entry's extra modifiers.
    /// </summary>
    [System.NonSerialized] private List<ItemRarityModifier> itemRarityModifierTable;

    /// === CONSTRUCTORS ====================================================
    public ItemListItem(Item item)
    {
        this.item = item;
        // OnValidate first, so the rarity is copied from the item before Initialize builds the
        // modifier table.
        OnValidate();
        Initialize();
    }

    /// === PROPERTIES ======================================================
    public Item Item => item;

    /// === METHODS =========================================================
    public void OnValidate()
    {
        if (item == null)
        {
            name = "Set an Item";
            itemRarity = ItemRarity.NONE;
        }
        else
        {
            if(itOverridesItemRarity == false)
            {
                // Without an override the entry always mirrors the item's own rarity.
                itemRarity = (StringSerializedEnum<ItemRarity>)item.itemRarity;
            }
            
            name = Item.name + " -> " + itemRarity;
        }
    }

    public void Initialize()
    {
        if(item == null)
        {
            return;
        }

		itemRarity = itOverridesItemRarity == true? itemRarity: (StringSerializedEnum<ItemRarity>)item.itemRarity;
		itemRarityModifierTable = new List<ItemRarityModifier>(); //Needs to be re-initialized for the inspector!
		// The item's built-in modifier is used unless this entry overrides modifiers.
		if (itOverridesItemRarityModifier == false && item.itemRarityModifier != null)
		{
			itemRarityModifierTable.Add(item.itemRarityModifier);
		}
		if (itemRarityModifiers != null)
		{
			// Extra modifiers from this entry are always appended, even when the item's own
			// modifier is kept.
			itemRarityModifierTable.AddRange(itemRarityModifiers);
		}

		itIsInitialized = true;
	}


    public ItemRarity ComputeItemRarity(PlayerData player_data)
    {
        // Single-player runs never offer an item the player already holds in the matching slot;
        // multiplayer skips this check.
        if (GameManager.Instance.IsMultiplayer == false)
        {
            switch (item.itemClass.Value)
            {
                case ItemClass.Special:
                    if (player_data.Special.IsEmpty == false && player_data.Special.Item.itemType.Value == item.itemType.Value)
                    {
                        return ItemRarity.NONE;
                    }
                    break;

                case ItemClass.Bomb:
                    if (player_data.Bomb.IsEmpty == false && player_data.Bomb.Item.itemType.Value == item.itemType.Value)
                    {
                        return ItemRarity.NONE;
                    }
                    break;

                case ItemClass.Ability:
                    if (player_data.Ability.ItHoldsItem((StringSerializedEnum<ItemType>)item.itemType) == true)
                    {
                        return ItemRarity.NONE;
                    }
                    break;

                case ItemClass.Passive:
                    if (player_data.Passive.ItHoldsItem((StringSerializedEnum<ItemType>)item.itemType) == true)
                    {
                        return ItemRarity.NONE;
                    }
                    break;
            }
        }

        // Covers entries that were deserialized without OnEnable having initialized them.
        if (itIsInitialized == false)
        {
            Initialize();
        }
        
        ItemRarity rarity;

		if (itemRarityModifierTable == null || itemRarityModifierTable.Count == 0)
		{
			rarity = itemRarity;
		}
		else
		{
			// Starts at NONE and keeps whichever modifier result compares lowest in ItemRarity
			// order. If no modifier returns something ordered below NONE, the item gets NONE and
			// is left out of the draws.
			rarity = ItemRarity.NONE;
			ItemRarity computed_rarity;
			foreach (ItemRarityModifier item_rarity_modifier in itemRarityModifierTable)
			{
				computed_rarity = item_rarity_modifier.GetItemRarity(player_data, itemRarity);
				if (computed_rarity < rarity)
				{
					rarity = computed_rarity;
				}
			}
		}

		return rarity;
    }

    public bool IsOfSameType(Item other)
    {
        // Compares this entry's item type with another item's serialized type.
        return item.Type == (StringSerializedEnum<ItemType>)other.itemType;
    }

    public bool IsOfSameType(ItemListItem other)
    {
        return item.Type == other.item.Type;
    }
}
