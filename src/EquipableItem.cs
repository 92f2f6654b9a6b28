using UnityEngine;

/// <summary>
/// An item the player carries: picking it up equips it into the holder of its item class (bomb,
/// special, consumable, ability or passive) of the player's data.
/// </summary>
public class EquipableItem : Item
{
	/// <summary>
	/// How many a pickup of this item gives.
	/// </summary>
	public int max = 1;

	/// <summary>
	/// Items of a holder are kept in ascending priority.
	/// </summary>
	public int priority;

	/// <summary>
	/// Whether the HUD lists this item.
	/// </summary>
	public bool itIsVisibleInUI = true;

	/// <summary>
	/// Called by the item holders when this item is equipped; false refuses it.
	/// </summary>
	public virtual bool Equip(PlayerData player_data)
	{
		return Equip(player_data, null, 0);
	}

	/// <summary>
	/// Called with the item the holder holds so far and its amount; false refuses it.
	/// </summary>
	public virtual bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int currently_equiped_amount)
	{
		return true;
	}

	/// <summary>
	/// Called when the item leaves its holder.
	/// </summary>
	public virtual void Unequip()
	{
	}

	/// <summary>
	/// Equips the pickup's amount into the player's data. The pickup is listed and disposed, and
	/// ITEM_EQUIP is dispatched, only when the item was equipped.
	/// </summary>
	public override bool Pickup(Player player, Pickup pickup)
	{
		int amount = pickup != null ? pickup.amount : max;

		if (player.Data.EquipItem(this, amount))
		{
			if (pickup != null)
			{
				player.Data.UpdatePickupList(pickup);
				pickup.Dispose();
			}
			new ItemEvent(this, GameEventType.ITEM_EQUIP).Dispatch();
			return true;
		}

		return false;
	}
}
