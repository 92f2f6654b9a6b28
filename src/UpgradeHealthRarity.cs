/*
 * Returns NONE while the player has full health, otherwise the default rarity.
 */
using UnityEngine;

public class UpgradeHealthRarity : ItemRarityModifier {

	public override ItemRarity GetItemRarity(PlayerData player_data, ItemRarity default_rarity) {
		if(player_data.HealthProperties.HasFullHealth) {
			return ItemRarity.NONE;
		}

		return default_rarity;
	}
}
