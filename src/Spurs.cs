/*
 * An equipable item that raises one configurable property by amount. It tries the player data
 * first and falls back to the adventure data, and reports whether either accepted the change.
 */
using Utility;
using UnityEngine;

using Utility.Serialization;

public class Spurs : EquipableItem
{
    [StringSerializableEnum]
    public StringSerializedPropertyType propertyToModify;
    public int amount;

    public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int uses)
    {
        bool bValue = IncreaseProperty(player_data, amount);

        return bValue;
    }

    /// <summary>
    /// A false result from the player data means this property is passed on to the adventure data.
    /// </summary>
    private bool IncreaseProperty(PlayerData player_data, int amount)
    {
        // Player Data
        if (player_data.IncreaseValue(propertyToModify, amount))
        {
            return true;
        }

        // Adventure Data
        if (AdventureData.Instance.IncreaseValue(propertyToModify, amount))
        {
            return true;
        }

        return false;
    }
}
