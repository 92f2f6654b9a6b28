/*
 * Holds one integer tagged with a PropertyType and answers type-based get, set, increase and
 * decrease calls only for its own type. Every real change through Value notifies the optional
 * dispatcher and raises a PropertyEvent.
 */
using UnityEngine;
using Utility;

public class Property : IProperty
{
	protected IPropertyEventDispatcher eventDispatcher;

	protected int value;
	protected int initialValue;

	public PropertyType Type	{ get; private set; }

	public Property(PropertyType property_type, IPropertyEventDispatcher event_dispatcher, int value=0)
	{
		this.Type= property_type;
		this.eventDispatcher= event_dispatcher;
		this.initialValue= value;
		this.Reset();
	}
	
	public virtual int Value
	{
		get { return this.value; }
		set
		{
			if (this.value!= value)
			{
				int old_value= this.value;

				// Arguments are evaluated left to right, so the dispatcher receives the old value
				// first and then the new value from the assignment.
				if (eventDispatcher!=null) { eventDispatcher.OnPropertyChanged(this.Type, this.value, this.value= value); }
				else { this.value= value; }

				new PropertyEvent(this.Type, old_value, this.value).Dispatch();
			}
		}
	}

	public bool TryGetProperty(PropertyType property_type, out IProperty property)
	{
		if (property_type==this.Type) 
		{ 
			property= this;
			return true; 
		}
		
		property= null;
		return false;
	}

	public virtual void Reset()
	{
		// A start value supplied by the game manager takes precedence over the constructor's.
		// Reset writes the field directly, so it raises no event.
		if (!GameManager.Instance.TryGetPropertyInitialValue(this.Type, out this.value))
		{
			this.value= this.initialValue;
		}
	}

	public virtual bool SetValue(PropertyType property_type, int value)
	{
		if (property_type==this.Type) 
		{ 
			this.Value= value;
			return true; 
		}
		
		return false;
	}

	public bool GetValue(PropertyType property_type, out int value)
	{

		if (property_type==this.Type) 
		{ 
			value= this.Value;
			return true; 
		}

		value= 0;
		return false;
	}

	public bool IncreaseValue(PropertyType property_type , int amount)
	{
		// Routing through the virtual SetValue means subclass rules, such as caps and XP
		// thresholds, also apply to increases and decreases.
		return SetValue(property_type, this.Value + amount);
	}

	public bool DecreaseValue(PropertyType property_type, int amount)
	{
		return SetValue(property_type, this.Value - amount);
	}

	public static implicit operator int(Property property) { return property.value; }
}
