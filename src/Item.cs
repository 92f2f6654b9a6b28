/*
 * Abstract asset describing an item: type, class, category and rarity as string-serialized enums,
 * localized name and description terms, icon, pickup prefab and prices. Subclasses implement
 * Pickup to apply the item. The price is the first entry reduced by the adventure's discount
 * percent. Rarity is NONE for locked items and otherwise passes through an optional modifier.
 */
using Utility.Audio;
using Utility.Localization;
using Utility.Serialization;
using I2.Loc;
using Utility.JSON;

using UnityEngine;
using System;
using Utility.Debugging;

[Savable]
public abstract class Item : ScriptableObject
{
    [StringSerializableEnum]
    public StringSerializedItemType itemType;

    [StringSerializableEnum]
    public StringSerializedItemClass itemClass;

    [StringSerializableEnum]
    public StringSerializedItemCategory itemCategory;

    [StringSerializableEnum]
    public StringSerializedItemRarity itemRarity;

    public ItemRarityModifier itemRarityModifier = null;

    [SerializeField]
    private I2ScriptableLocalizationTerm itemNameLocalizationTerm;

    [SerializeField]
    private I2ScriptableLocalizationTerm itemDescriptionLocalizationTerm;

    public Sprite icon;
    public Pickup pickupPrefab;
    public int[] prices;

    public ItemType Type
    {
        get 
        {
            return itemType.Value;
        }
    }

    public ILocalizationTerm Name
    {
        get
        {
            return itemNameLocalizationTerm;
        }
        set
        {
            // Null or empty terms are ignored and the current term is kept. A term of another type
            // becomes null through the as cast.
            if (value == null || value.IsEmpty)
            {
                return;
            }
            
            itemNameLocalizationTerm = value as I2ScriptableLocalizationTerm;
        }
    }

    public ILocalizationTerm Description
    {
        get
        {
            return itemDescriptionLocalizationTerm;
        }
        set
        {
            if (value == null || value.IsEmpty)
            {
                return;
            }
            
            itemDescriptionLocalizationTerm = value as I2ScriptableLocalizationTerm;
        }
    }

    /// <summary>
    /// isUnlocked is saved through SaveField. IsUnlocked is not saved and is reset to true on every
    /// enable.
    /// </summary>
    [SaveField]
    public bool isUnlocked = true; 
    
    [SaveField]
    public bool isAvailableInShop = true;

    public bool IsUnlocked { get; private set; }

	public abstract bool Pickup(Player player, Pickup pickup);

    private void OnEnable()
    {
        IsUnlocked = true;
    }

    public int GetPrice(Player player)
    {
        Debug.Log(":TODO: Implement variable pricing?");
        if (prices == null || prices.Length == 0)
        {
            return 0;
        }

        // Integer math truncates the discount: price 25 at 10% gives 25 - 250/100 = 25 - 2 = 23.
        return prices[0] - (prices[0]*AdventureData.Instance.PriceDiscountPercent.Value/100);
    }

    public virtual ItemRarity GetItemRarity(Player player)
    {
        if (IsUnlocked == false || isUnlocked == false)
        {
            return ItemRarity.NONE;
        }
        if (itemRarityModifier == null)
        {
            return itemRarity;
        }
        
        return itemRarityModifier.GetItemRarity(player.Data, itemRarity);
    }

    public bool IsOfSameType(Item item)
    {
        return itemType.Value == item.itemType.Value;
    }
}
