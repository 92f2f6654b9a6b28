/*
 * Keeps an integer between zero and a maximum held in another Property, so the cap can be shared
 * and moves with that Property, as a health maximum does. Assignments through Value are clamped.
 * SetValue also refuses a change that pushes against a bound the value already sits at.
 */
using UnityEngine;

public class CappedProperty : Property
{
	protected Property minimum;
	protected Property maximum;

	public CappedProperty (PropertyType property_type, IPropertyEventDispatcher event_dispatcher, Property maximum, int value) : base(property_type, event_dispatcher, value)
	{
		minimum = new Property(PropertyType.NONE, null, 0);
		this.maximum = maximum;
	}
	/// <summary>
	/// Without an explicit value, the start value equals the maximum's value at construction.
	/// </summary>
	public CappedProperty (PropertyType property_type, IPropertyEventDispatcher event_dispatcher, Property maximum) : this(property_type, event_dispatcher, maximum, maximum.Value) {}
	public CappedProperty (PropertyType property_type, IPropertyEventDispatcher event_dispatcher, int maximum) : this(property_type, event_dispatcher, new Property(PropertyType.NONE, null, maximum), maximum) {}
	public CappedProperty (PropertyType property_type, IPropertyEventDispatcher event_dispatcher, int maximum, int value) : this(property_type, event_dispatcher, new Property(PropertyType.NONE, null, maximum), value) {}

	public override int Value
	{
		set
		{
			// Example: with maximum 2, assigning 5 stores 2 and assigning -1 stores 0.
			int capped_value = Mathf.Max(minimum.Value, Mathf.Min(maximum.Value, value));
			base.Value = capped_value;
		}
	}

	public int Maximum
	{
		get { return maximum.Value; }
	}

	public bool ItIsAtMinimum
	{
		get { return this.value == this.minimum.Value; }
	}

	public bool ItIsAtMaximum
	{
		get { return this.value == this.maximum.Value; }
	}

	public float PercentageOfMaximum
	{
		get { return (float)this.value / (float)this.maximum.Value; }
	}

	/// <summary>
	/// Returning false lets type-based callers see that nothing changed. Example: at maximum 2,
	/// SetValue(3) fails, while from 1, SetValue(5) succeeds and stores 2.
	/// </summary>
	public bool SetValue(int value)
	{	
		// if the value would go up while already at the maximum, abort:
		if (this.value < value && this.value==(int)maximum)
		{ 
			return false;
		}
		// if the value would go down while already at the minimum, also abort:
		if (value < this.value && this.value==(int)minimum)
		{ 
			return false;
		}

		Value= value;	
		return true;
	}

	public override bool SetValue(PropertyType property_type, int value)
	{
		if (property_type != this.Type) { return false; }
		return this.SetValue(value);
	}
}
