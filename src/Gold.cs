/*
 * Adds a fixed gold amount to the shared adventure data, chosen by the item type of the picked-up
 * object. It disposes the pickup every time the type is recognised, and refuses any other type
 * without changing anything.
 */
using UnityEngine;

public class Gold : Item
{
    public const int coinValue = 1;
    public const int pouchValue = 5;
    public const int ingotValue = 25;

    public override bool Pickup(Player player, Pickup pickup)
    {
        int valueToAdd;

        // The type comes from the pickup's item, not from this asset, so one Gold asset can serve
        // coins, pouches and ingots.
        switch (pickup.item.itemType.Value)
        {
            case ItemType.GOLD_COIN:
                valueToAdd = coinValue;
                break;
            case ItemType.GOLD_POUCH:
                valueToAdd = pouchValue;
                break;
            case ItemType.GOLD_INGOT:
                valueToAdd = ingotValue;
                break;
            default:
                Debug.LogWarning("Only ItemType GOLD_COIN, GOLD_POUCH and GOLD_INGOT can modify Poperty.GOLD");
                return false;
        }

        // No cap is checked here. An ingot adds 25 whatever the current total is.
        AdventureData.Instance.Gold.Value += valueToAdd;
        pickup.Dispose();
        return true;
    }
}
