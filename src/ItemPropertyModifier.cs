/*
 * An item that applies a table of property modifiers to the player when picked up. Editor
 * validation and enabling build a one-entry table from propertyToModify and amount when none
 * exists. Pickup applies the table, and only on success records the pickup and disposes it. Apply
 * reports whether any modifier took effect.
 */
using UnityEngine;
using Utility.Serialization;

public class ItemPropertyModifier : Item
{
    [StringSerializableEnum]
    public StringSerializedPropertyType propertyToModify;
    public int amount;
    public PropertyModifier[] propertyModifierTable;

    private void OnValidate()
    {
        // With no table, a default entry is built from the single-property fields. Otherwise every
        // existing entry validates itself.
        if (propertyModifierTable == null)
        {
            InitializePropertyModifierTable();
            return;
        }

        foreach (PropertyModifier modifier in propertyModifierTable)
        {
            modifier.OnValidate();
        }
    }

    private void OnEnable()
    {
        // This covers assets that were never validated in the editor, so Apply always has a table
        // to iterate.
        if (propertyModifierTable == null)
        {
            InitializePropertyModifierTable();
        }
    }

    public override bool Pickup(Player player, Pickup pickup)
    {
        bool bValue = Apply(player.Data);

        // A failed apply leaves the pickup in the world and unrecorded.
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

        if (player_data == null)
        {
            return bValue;
        }

        foreach (PropertyModifier modifier in propertyModifierTable)
        {
            // modifier.Apply sits on the left of the &&, so every modifier is applied. One success
            // is enough to make the result true.
            if (modifier.Apply(player_data) == true && bValue == false)
            {
                bValue = true;
            }
        }

        return bValue;
    }

    private void InitializePropertyModifierTable()
    {
        // The table reads the single-property fields once, so later edits to those fields do not
        // reach an existing table.
        propertyModifierTable = new PropertyModifier[1];

        PropertyModifier pm = new PropertyModifier();
        pm.propertyToModify = propertyToModify;
        pm.amount = amount;

        propertyModifierTable[0] = pm;

        Debug.Log("Initialized Item Property Modifier Table: " + name);
    }
}
