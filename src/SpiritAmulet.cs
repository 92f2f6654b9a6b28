/*
 * When equipped, adds reductionPercent to the adventure data's mana cost reduction. It returns
 * true whether or not that increase succeeded.
 */
using UnityEngine;
using Utility.Serialization;

public class SpiritAmulet : EquipableItem
{
    public int reductionPercent;

    public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int uses)
    {
        AdventureData.Instance.IncreaseValue(PropertyType.MANA_COST_REDUCTION, reductionPercent);
        return true;
    }
}
