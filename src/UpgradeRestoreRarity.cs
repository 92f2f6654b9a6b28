/*
 * Rates a restore item from health and special mana. It returns UNCOMMON when health equals
 * uncommonCount, NONE when both are above nonePercentage of their maximum, and otherwise the
 * default.
 */
using System;

using UnityEngine;

public class UpgradeRestoreRarity : ItemRarityModifier {

	public int uncommonCount = 1;
	public float nonePercentage = 0.75f;

	public override ItemRarity GetItemRarity(PlayerData player_data, ItemRarity default_rarity) {
		CappedProperty health = GetCappedProperty(player_data, PropertyType.HEALTH);

		if(health.Value == this.uncommonCount) {
			return ItemRarity.UNCOMMON;
		}

		CappedProperty special_mana = GetCappedProperty(player_data, PropertyType.SPECIAL_MANA);

		if(nonePercentage < health.PercentageOfMaximum && nonePercentage < special_mana.PercentageOfMaximum) {
			return ItemRarity.NONE;	
		}

		return default_rarity;
	}

	private CappedProperty GetCappedProperty(PlayerData player_data, PropertyType property_type) {
		CappedProperty property;
		if(player_data.TryGetPropertyOfType<CappedProperty>(property_type, out property)) {
			return property;
		}

		// Both properties must exist as capped properties; a missing one throws
		// NotSupportedException.
		throw new NotSupportedException();
	}
}
