/*
 * Bundles properties into a set and forwards each type-based call to its members, stopping at the
 * first member that accepts it. A group is itself an IProperty, so groups can nest. AddProperty
 * must run before the other methods, because it creates the set.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class PropertyGroup : IProperty
{
	public HashSet<IProperty> propertyTable { get; private set; }

	public void AddProperty(IProperty property)
	{
		if (this.propertyTable==null) { this.propertyTable= new HashSet<IProperty>(); }

		// A duplicate is left out of the set and only logged.
		if (!this.propertyTable.Add(property)) { Debug.LogWarning("Trying to add IProperty " + property.ToString() + " for the second time"); }
	}
	
	public bool TryGetProperty(PropertyType property_type, out IProperty result)
	{
		foreach (var p in this.propertyTable)
		{
			if (p.TryGetProperty(property_type, out result))
			{
				return true;
			}
		}
		result=null;
		return false;
	}

	public virtual void Reset()
	{
		foreach (var p in this.propertyTable)
		{
			p.Reset();
		}
	}

	public virtual bool GetValue(PropertyType property_type, out int value)
	{
		foreach (var property in this.propertyTable)
		{
			if (property.GetValue(property_type, out value)) { return true; }
		}
		value= 0;
		return false;
	}

	public virtual bool SetValue(PropertyType property_type, int value)
	{
		foreach (var property in this.propertyTable)
		{
			// HashSet order is unspecified, so if two members share a type, which one takes the
			// call is not fixed.
			if (property.SetValue(property_type, value)) { return true; }
		}
		
		return false;
	}

	public virtual bool IncreaseValue(PropertyType property_type , int amount)
	{
		foreach (var property in this.propertyTable)
		{
			if (property.IncreaseValue(property_type, amount)) { return true; }
		}
		return false;
	}

	public virtual bool DecreaseValue(PropertyType property_type, int amount)
	{
		foreach (var property in this.propertyTable)
		{
			if (property.DecreaseValue(property_type, amount)) { return true; }
		}
		return false;
	}
}
