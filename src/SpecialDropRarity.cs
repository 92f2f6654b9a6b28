/*
 * Always returns RARE, ignoring both the player data and the default.
 */
using UnityEngine;

public class SpecialDropRarity : ItemRarityModifier {

	public override ItemRarity GetItemRarity(PlayerData player_data, ItemRarity default_rarity) {
		return ItemRarity.RARE;
	}
}
