/*
 * Wraps one pager value; its text is the value's ToString, or "null" when there is no value.
 */
using UnityEngine;

public class PagerItem
{
	protected object value;

	public object Value
	{
		get
		{
			return this.value;
		}
	}

	public PagerItem(object value)
	{
		this.value = value;
	}

	public override string ToString()
	{
		if (this.value == null)
		{
			return "null";
		}
		return this.value.ToString();
	}
}
