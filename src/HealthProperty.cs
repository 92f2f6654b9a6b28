/*
 * Pairs health with a maximum that is also its cap, and applies zombie rules: a zombie cannot
 * heal, and damage to it lowers the maximum instead of health.
 */
using UnityEngine;

public class HealthProperty : PropertyGroup
{
	public bool playerIsZombie;

	public HealthProperty(IPropertyEventDispatcher event_dispatcher, int initial_health)
	{
		HealthMaximum = new Property(PropertyType.HEALTH_MAXIMUM, event_dispatcher, initial_health);
		// Passing the maximum Property itself makes the cap follow later maximum changes; health
		// starts full.
		Health = new CappedProperty(PropertyType.HEALTH, event_dispatcher, HealthMaximum);

		AddProperty(HealthMaximum);
		AddProperty(Health);
	}

	public Property HealthMaximum { get; private set; }

	public CappedProperty Health { get; private set; }

	public bool HasFullHealth
	{
		get { return this.HealthMaximum.Value == this.Health.Value; }
	}

	public bool IsDead
	{
		// A maximum of zero also counts as dead.
		get { return this.Health.Value == 0 || this.HealthMaximum.Value == 0; }
	}

	public override bool IncreaseValue(PropertyType property_type, int amount)
	{
		if (property_type==PropertyType.HEALTH && this.playerIsZombie) { return false; }
		bool property_has_changed= base.IncreaseValue(property_type, amount);

		if (property_has_changed)
		{
			// Raising the maximum heals exactly one point whatever the amount: maximum 3 to 5 with
			// health 2 gives health 3.
			if (property_type==PropertyType.HEALTH_MAXIMUM) { this.Health.Value++; }
		}

		return property_has_changed;
	}

	public override bool DecreaseValue(PropertyType property_type, int amount)
	{
		bool property_has_changed= false;

		if (this.playerIsZombie)
		{
			// a zombie loses maximum health instead of health
			if (property_type==PropertyType.HEALTH || property_type==PropertyType.HEALTH_MAXIMUM)
			{
				property_has_changed= base.DecreaseValue(PropertyType.HEALTH_MAXIMUM, amount);
				// CappedProperty clamps only on assignment, so lowering the maximum alone would
				// leave health above it.
				this.Health.Value= Mathf.Min(this.Health.Value, this.HealthMaximum.Value);
			}
		}
		else
		{
			property_has_changed= base.DecreaseValue(property_type, amount);

			if (property_has_changed && property_type==PropertyType.HEALTH_MAXIMUM)
			{
				this.Health.Value= Mathf.Min(this.Health.Value, this.HealthMaximum.Value);
			}
		}

		return property_has_changed;
	}
}
