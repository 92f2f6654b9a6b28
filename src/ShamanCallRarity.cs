/*
 * Returns NONE while the shaman call flag is set, otherwise the default rarity.
 */
using UnityEngine;

public class ShamanCallRarity : ItemRarityModifier {

	public override ItemRarity GetItemRarity(PlayerData player_data, ItemRarity default_rarity) {
		if(ShamanCall.itWasActivated) {
			return ItemRarity.NONE;
		}

		return default_rarity;
	}
}
