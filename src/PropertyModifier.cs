/*
 * Serializable pairing of a property type with a signed amount. It applies itself to the player's
 * data, or to the adventure data when the player data does not take the change.
 */
using UnityEngine;
using System;
using Utility.Serialization;

[Serializable]
public class PropertyModifier
{
	[HideInInspector]
	public string name;

	[StringSerializableEnum]
	public StringSerializedPropertyType propertyToModify;

	public int amount;


	public void OnValidate()
	{
		this.name= this.propertyToModify.Value.ToString();

		// Builds the label: an amount of -3 adds " (-3)", and zero adds nothing.
		if (0 < amount) { this.name+=" (+" + amount + ")"; }
		else if (amount < 0) { this.name+=" (" + amount + ")"; }
	}

	public bool Apply(PlayerData player_data)
	{
		bool applied= false;

		// A negative amount becomes a decrease by its absolute value; zero is sent as an increase
		// of 0.
		if (amount<0) { applied= DecreaseProperty(player_data, Mathf.Abs(amount)); }
		else { applied= IncreaseProperty(player_data, amount); }

		return applied;
	}

	private bool IncreaseProperty(PlayerData player_data, int amount)
	{
		// Because || short-circuits, adventure data is tried only when the player data reports no
		// change.
		return 	player_data.IncreaseValue(this.propertyToModify, amount) || 
			AdventureData.Instance.IncreaseValue(this.propertyToModify, amount);
	}

	private bool DecreaseProperty(PlayerData player_data, int amount)
	{
		return 	player_data.DecreaseValue(this.propertyToModify, amount) ||
			AdventureData.Instance.DecreaseValue(this.propertyToModify , amount);
	}
}

[Serializable]
public class StringSerializedPropertyType : StringSerializedEnum<PropertyType> {}
