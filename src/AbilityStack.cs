using UnityEngine;
using Utility.Audio;

/// <summary>
/// Holds abilities
/// </summary>
public class AbilityStack : ItemStack<ActiveItem> {

	//Constructors:
	public AbilityStack(IPropertyEventDispatcher event_dispatcher):base(ItemClass.Ability, event_dispatcher){
	}

	/// <summary>
	/// Makes a final attempt to use an ability for the specified player
	/// </summary>
	/// <param name="player">Player.</param>
	public bool Use(Player player){
		// Abilities are tried in order and the first success stops. The NO_ITEM sound plays when
		// none succeeds, including when the table is null or empty.
		if (ItemTable != null){
			foreach (ActiveItem ability in ItemTable){
				if (ability.Use(player)) {
					return true;
				}
			}
		}
		AudioManager.Instance.Play (AudioTrigger.NO_ITEM);
		return false;
	}
}
