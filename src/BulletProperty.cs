/*
 * Groups the four bullet damage and speed values so they can be found, changed and reset by
 * property type through the group. The increase and decrease overrides only forward to the group's
 * search.
 */
using UnityEngine;

public class BulletProperty : PropertyGroup
{
	public BulletProperty(IPropertyEventDispatcher event_dispatcher)
	{
		PlayerBulletDamage = new Property(PropertyType.BULLET_PLAYER_DAMAGE, event_dispatcher, 0);
		EnemyBulletDamage = new Property(PropertyType.BULLET_ENEMY_DAMAGE, event_dispatcher);
		// Both speeds are capped at 2 and start at 1. Player damage starts at 0, and neither
		// damage value has a cap.
		PlayerBulletSpeed = new CappedProperty(PropertyType.BULLET_PLAYER_SPEED, event_dispatcher, 2, 1);
		EnemyBulletSpeed =  new CappedProperty(PropertyType.BULLET_ENEMY_SPEED, event_dispatcher, 2, 1);

		AddProperty(PlayerBulletDamage);
		AddProperty(EnemyBulletDamage);
		AddProperty(PlayerBulletSpeed);
		AddProperty(EnemyBulletSpeed);
	}

	public Property PlayerBulletDamage { get; private set; }

	public Property EnemyBulletDamage { get; private set; }

	public CappedProperty PlayerBulletSpeed { get; private set; }

	public CappedProperty EnemyBulletSpeed { get; private set; }

	public override bool IncreaseValue(PropertyType property_type, int amount)
	{
		bool property_has_changed= base.IncreaseValue(property_type, amount);

		return property_has_changed;
	}

	public override bool DecreaseValue(PropertyType property_type, int amount)
	{
		bool property_has_changed= base.DecreaseValue(property_type, amount);

		return property_has_changed;
	}
}
