/*
 * An equipable item that changes one configurable property by amount. A negative amount takes the
 * decrease path. The player data is tried first, and the adventure data is used when the player
 * data does not accept the property.
 */
using Utility;
using UnityEngine;

using Utility.Serialization;

public class SpeedBoost : EquipableItem
{
    [StringSerializableEnum]
    public StringSerializedPropertyType propertyToModify;
    public int amount;

    public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int uses)
    {
        bool bValue;

        // The sign picks the path. For example, -2 becomes a decrease of 2.
        if (amount < 0)
        {
            bValue = DecreaseProperty(player_data, Mathf.Abs(amount));
        }
        else
        {
            bValue = IncreaseProperty(player_data, amount);
        }


        return bValue;
    }

    /// <summary>
    /// The method's amount parameter hides the field of the same name.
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

    /// <summary>
    /// The fallback passes a negative amount to AdventureData.IncreaseValue rather than calling a
    /// decrease method.
    /// </summary>
    private bool DecreaseProperty(PlayerData player_data, int amount)
    {
        // Player Data
        if (player_data.DecreaseValue(propertyToModify, amount))
        {
            return true;
        }

        // Adventure Data
        if (AdventureData.Instance.IncreaseValue(propertyToModify, -amount))
        {
            return true;
        }

        return false;
    }
}
