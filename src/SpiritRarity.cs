/*
 * Returns NONE when special mana is empty, COMMON below half of its maximum, and UNCOMMON from
 * half upward.
 */
using UnityEngine;

public class SpiritRarity : ItemRarityModifier {

	public override ItemRarity GetItemRarity(PlayerData player_data, ItemRarity default_rarity) {
		float special_mana_percentage = (float)player_data.Special.SpecialMana / player_data.Special.SpecialManaMaximum;

		if(player_data.Special.IsEmpty) {
			return ItemRarity.NONE;
		}

		if(special_mana_percentage < 0.5f) {
			return ItemRarity.COMMON;
		}

		return ItemRarity.UNCOMMON;
	}
}
