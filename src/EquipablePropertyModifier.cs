using UnityEngine;

/// <summary>
/// A loadout item that changes properties of the player's data when it is equipped.
/// </summary>
public class EquipablePropertyModifier : EquipableItem
{
	public PropertyModifier[] propertyModifierTable;

	public PropertyModifier[] PropertyModifiers
	{
		get { return propertyModifierTable ?? new PropertyModifier[0]; }
	}

	/// <summary>
	/// Every modifier is applied; true when at least one took effect.
	/// </summary>
	public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int currently_equiped_amount)
	{
		bool applied = false;
		foreach (PropertyModifier modifier in PropertyModifiers)
		{
			if (modifier.Apply(player_data))
			{
				applied = true;
			}
		}
		return applied;
	}
}
