using UnityEngine;

/// <summary>
/// A loadout item that, once equipped, equips another item into the player's data, e.g. a special.
/// </summary>
public class EquipableItemEquiper : EquipableItem
{
	/// <summary>
	/// The item to equip and how many.
	/// </summary>
	public EquipableItem itemToEquip;
	public int amount = 1;

	/// <summary>
	/// True when the equipped item takes the special slot, which the loadout then keeps free.
	/// </summary>
	public bool equipsSpecial;

	public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int currently_equiped_amount)
	{
		if (itemToEquip == null)
		{
			return false;
		}
		// The asset is copied, as ItemManager does, so the run never changes it.
		return player_data.EquipItem(Instantiate(itemToEquip), amount);
	}
}
