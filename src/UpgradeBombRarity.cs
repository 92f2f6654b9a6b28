/*
 * Rates by bomb maximum plus flame count: below 4 is COMMON, below 6 UNCOMMON, below 8 RARE, and
 * anything higher VERY_RARE. For example, 2 plus 3 gives UNCOMMON.
 */
using UnityEngine;

public class UpgradeBombRarity : ItemRarityModifier {

	public override ItemRarity GetItemRarity(PlayerData player_data, ItemRarity default_rarity) {
		int bomb_maximum = (int)player_data.Bomb.BombMaximum;
		int flame_count = (int)player_data.Bomb.FlameCount;
		int sum = bomb_maximum + flame_count;

		if(sum < 4) {
			return ItemRarity.COMMON;
		}
		else if(sum < 6) {
			return ItemRarity.UNCOMMON;
		}
		else if(sum < 8) {
			return ItemRarity.RARE;
		}
		else {
			return ItemRarity.VERY_RARE;
		}
	}
}
