using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fire burning on the floor. It stays on its tile, hurts a player who touches it and goes out
/// when it takes damage. It is not a registered enemy, so rooms clear without putting it out.
/// </summary>
public class FirePatch : Enemy
{
	/// <summary>
	/// Index of the patch's tile in the room's tile table.
	/// </summary>
	[HideInInspector]
	public int tileIndex;

	protected override void Awake()
	{
		itRegisters = false;

		base.Awake();
	}

	public override void Initialize(Room room, Point tile)
	{
		base.Initialize(room, tile);

		room.MainGrid.IsValidIndex(tile.x, tile.y, out tileIndex);
	}

	/// <summary>
	/// Bullets fly through fire.
	/// </summary>
	protected override void OnBulletHit(List<GameObject> message_data)
	{
	}
}
