using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A wolf: idles, roams, leaps over single walls, and dashes along the lane at the player as soon
/// as it sees them. Its states run on the WolfStateContext.
/// </summary>
[RequireComponent(typeof(WolfStateContext))]
public class Wolf : Enemy
{
	[Header("Enemy Specific Settings")]
	public float jumpSpeed;	//Speed of the leap over a wall, in tiles a second

	public float dashSpeed;	//Speed of the dash at the player

	[HideInInspector]
	public bool isJumping;	//Set by WolfJump while the wolf is in the air

	private WolfStateContext stateContext;

	protected override void Start()
	{
		base.Start();
		this.isJumping = false;
		this.stateContext = GetComponent<WolfStateContext>();
		this.stateContext.SetInitialState(new WolfIdle());
	}

	/// <summary>
	/// Tries a leap in the direction the wolf is moving or last moved.
	/// </summary>
	public bool TryJumping()
	{
		return TryJumping(this.MovementDirection);
	}

	/// <summary>
	/// True when the tile next to the wolf in direction is a wall it can leap over and the tile
	/// behind that wall is free floor with no enemy on it. Only unit steps on one axis count.
	/// </summary>
	public bool TryJumping(Point direction)
	{
		if (direction == null || (direction.x != 0) == (direction.y != 0)
			|| Mathf.Abs(direction.x) > 1 || Mathf.Abs(direction.y) > 1)
		{
			return false;
		}

		Point wall = this.Tile + direction;
		Point landing = wall + direction;

		switch (GetTileType(wall, true))
		{
		case TileType.WALL:
		case TileType.INDESTRUCTIBLE:
		case TileType.DESTRUCTIBLE:
		case TileType.BLOCKED:
			break;
		default:
			return false;
		}

		return IsTraversable(landing, false, false, false) && FindEnemy(landing) == null;
	}

	protected override void OnBulletHit(List<GameObject> message_data)
	{
		// Do nothing. Wolves do not shoot.
	}
}
