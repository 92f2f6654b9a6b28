/*
 * Picks an item's rarity from one player property by walking a threshold table. For a capped
 * property it can compare the percentage of maximum instead of the raw value, and it can return
 * NONE when the property is full. If the property is missing or is not a Property, the default
 * rarity is returned.
 */
using System;
using System.ComponentModel;

using UnityEngine;

using Utility.Serialization;

public class PropertyBasedRarity : ItemRarityModifier {

	[StringSerializableEnum]
	public StringSerializedPropertyType propertyType;
	public bool noneIfAtMaximum;
	public bool itComparesToPercentageOfMaximum;
	public RarityThreshold[] rarityThresholdTable;

	public override ItemRarity GetItemRarity(PlayerData player_data, ItemRarity default_rarity) {
		IProperty property;
		if(player_data.TryGetProperty(this.propertyType, out property) && property is Property) {
			Property typed_property = property as Property;
			float value;

			if(typed_property is CappedProperty) {
				CappedProperty capped_property = typed_property as CappedProperty;

				if(this.noneIfAtMaximum && capped_property.ItIsAtMaximum) {
					return ItemRarity.NONE;
				}

				value = this.itComparesToPercentageOfMaximum ? capped_property.PercentageOfMaximum : capped_property.Value;
			}
			else {
				value = typed_property.Value;
			}

			return this.GetRarity(value, default_rarity);
		}

		return default_rarity;
	}

	private ItemRarity GetRarity(float property_value, ItemRarity default_rarity) {
		// The first entry whose test passes wins. The threshold is on the left of each test, so
		// SMALLER_THAN matches when threshold < value; threshold 0.5 with value 0.8 returns that
		// entry's rarity. If nothing matches, the default is returned.
		foreach(RarityThreshold rarity_threshold in this.rarityThresholdTable) {
			switch(rarity_threshold.booleanOperator) {
				case BooleanOperator.SMALLER_THAN:
					if(rarity_threshold.threshold < property_value) {
						return rarity_threshold.rarity;
					}
					break;
				case BooleanOperator.SMALLER_THAN_OR_EQUALS:
					if(rarity_threshold.threshold <= property_value) {
						return rarity_threshold.rarity;
					}
					break;
				case BooleanOperator.EQUALS:
					// EQUALS compares floats exactly, so it matches only identical values.
					if(rarity_threshold.threshold == property_value) {
						return rarity_threshold.rarity;
					}
					break;
				case BooleanOperator.BIGGER_THAN_OR_EQUALS:
					if(rarity_threshold.threshold >= property_value) {
						return rarity_threshold.rarity;
					}
					break;
				case BooleanOperator.BIGGER_THAN:
					if(rarity_threshold.threshold > property_value) {
						return rarity_threshold.rarity;
					}
					break;
			}
		}

		return default_rarity;
	}

	/// <summary>
	/// The Description strings hold each operator's symbol.
	/// </summary>
	public enum BooleanOperator {
		[Description("<")]
		SMALLER_THAN,
		[Description("<=")]
		SMALLER_THAN_OR_EQUALS,
		[Description("==")]
		EQUALS,
		[Description(">=")]
		BIGGER_THAN_OR_EQUALS,
		[Description(">")]
		BIGGER_THAN
	}

	[Serializable]
	public struct RarityThreshold {
		public float threshold;
		public BooleanOperator booleanOperator;
		public ItemRarity rarity;
	}
}
