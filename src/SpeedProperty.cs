/*
 * Capped speed level that converts to 4 m/s plus 0.75 per level, so level 2 gives 5.5 m/s.
 */
using UnityEngine;

public class SpeedProperty : CappedProperty
{
	public SpeedProperty(PropertyType property_type, IPropertyEventDispatcher event_dispatcher, int max_speed, int value) : base(PropertyType.SPEED, event_dispatcher, max_speed, value) {}

	public float ToMetersPerSecond()
	{
		return (400 + value*75) / 100f;
	}
}
