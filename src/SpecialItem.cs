using UnityEngine;

/// <summary>
/// An item of the special slot: used with the special action, paid with mana when it uses mana,
/// otherwise with its count.
/// </summary>
public abstract class SpecialItem : EquipableItem
{
	public bool itUsesMana;
	public int manaCost;

	/// <summary>
	/// Uses the item for player; false when nothing happened.
	/// </summary>
	public abstract bool Use(Player player);
}
