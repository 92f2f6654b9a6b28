/*
 * An item that applies one randomly chosen modifier from its table on pickup. On success it
 * records the pickup in the player's list and disposes it. Editor validation checks each entry but
 * does not create a table.
 */
using UnityEngine;

public class RandomItemPropertyModifier : Item
{
    public PropertyModifier[] propertyModifierTable;

    private void OnValidate()
    {
        if (propertyModifierTable == null)
        {
            return;
        }

        foreach (PropertyModifier modifier in propertyModifierTable)
        {
            modifier.OnValidate();
        }
    }

    public override bool Pickup(Player player, Pickup pickup)
    {
        bool bValue = Apply(player.Data);

        // A failed apply leaves the pickup in the world.
        if (bValue == true && pickup != null)
        {
            player.Data.UpdatePickupList(pickup);
            pickup.Dispose();
        }

        return bValue;
    }

    public bool Apply(PlayerData player_data)
    {
        bool bValue = false;
        // One entry is drawn per call, with an upper bound that excludes the table length, so
        // picking up the same item twice can apply different modifiers.
        PropertyModifier modifier = propertyModifierTable[Random.Range(0, propertyModifierTable.Length)];

        if (player_data == null)
        {
            return bValue;
        }

        if (modifier.Apply(player_data) == true && bValue == false)
        {
            bValue = true;
        }

        return bValue;
    }
}
