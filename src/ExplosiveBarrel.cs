using UnityEngine;

/// <summary>
/// A barrel that explodes like a bomb with its flame power when anything damages it, so a flame
/// that reaches it carries the chain on.
/// </summary>
public class ExplosiveBarrel : Explosive
{
	public override bool GetDamage(TileBehaviour inflictor, int damage, IWeapon weapon = null)
	{
		if (HasDetonated)
			return false;

		Detonate(Power);

		return true;
	}
}
