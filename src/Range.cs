using UnityEngine;

/// <summary>
/// An inclusive range of whole numbers set in the inspector, e.g. the mana an enemy drops.
/// </summary>
[System.Serializable]
public class Range
{
	public int min;

	public int max;

	/// <summary>
	/// A random value from min to max, both included.
	/// </summary>
	public int PickRandomValueInRange()
	{
		return Random.Range(this.min, this.max + 1);
	}
}
