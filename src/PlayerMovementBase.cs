using UnityEngine;

/// <summary>
/// The four directions a player moves in on the tile grid, and their steps as points.
/// </summary>
public abstract class PlayerMovementBase : MonoBehaviour
{
	/// <summary>
	/// None is 0, so an unset direction reads as no movement.
	/// </summary>
	public enum Directions
	{
		None,
		Up,
		Right,
		Down,
		Left
	}

	/// <summary>
	/// The direction of a unit step; any other step gives None.
	/// </summary>
	public static Directions ToDirection(Point step)
	{
		if (step == Point.DIRECTION_UP)
		{
			return Directions.Up;
		}
		if (step == Point.DIRECTION_RIGHT)
		{
			return Directions.Right;
		}
		if (step == Point.DIRECTION_DOWN)
		{
			return Directions.Down;
		}
		if (step == Point.DIRECTION_LEFT)
		{
			return Directions.Left;
		}
		return Directions.None;
	}
}
