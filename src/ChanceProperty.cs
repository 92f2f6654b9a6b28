/*
 * Rolls a percent chance of value×10 plus luck against 0–99. Value 3 with luck 5 succeeds on rolls
 * up to 35, and value 0 never succeeds.
 */
using UnityEngine;

public class ChanceProperty : CappedProperty
{
	private PlayerData data;

	public ChanceProperty(PropertyType type, IPropertyEventDispatcher event_dispatcher, int max_chance, int value, PlayerData player_data=null) : base (type, event_dispatcher, max_chance, value)
	{
		data= player_data;
	}

	public bool ShouldBeApplied()
	{
		if (this.value == 0) { return false; }

		int threshold= this.value*10 + (data != null ? data.Luck.Value : 0);
		if (threshold>= UnityEngine.Random.Range(0, 100))
		{ 
			return true; 
		}

		return false;
	}
}
