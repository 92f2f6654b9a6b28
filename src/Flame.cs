using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tile of an explosion. While it burns it marks its tile as HAZARD and hands every player and
/// enemy standing on the tile to its parent explosive, which damages each of them once; after
/// duration seconds it disposes itself, which tells the parent.
/// </summary>
public class Flame : TileGridBehaviour
{
	/// <summary>
	/// Seconds the flame burns.
	/// </summary>
	public float duration = 0.5f;

	/// <summary>
	/// The explosive that spawned this flame and deals its damage.
	/// </summary>
	[HideInInspector]
	public Explosive parent;

	/// <summary>
	/// Every burning flame, so the last flame on a tile is the one that gives the tile back.
	/// </summary>
	private static List<Flame> flameTable;

	private float time;
	private bool itIsBurning;

	public override void Initialize(TileGrid tile_grid, Point tile)
	{
		base.Initialize(tile_grid, tile);

		if (flameTable == null)
			flameTable = new List<Flame>();

		if (!IsTileBurning(TileGrid, Tile))
			OverrideTileType(TileType.HAZARD);

		flameTable.Add(this);
		itIsBurning = true;
		time = 0f;

		Burn();
	}

	private void Update()
	{
		if (!itIsBurning)
			return;

		Burn();

		time += Time.deltaTime;
		if (time >= duration)
			Dispose();
	}

	public override void Dispose()
	{
		if (ItIsDisposed)
			return;

		PutOut();

		base.Dispose();
	}

	protected override void OnDestroy()
	{
		PutOut();

		base.OnDestroy();
	}

	/// <summary>
	/// Hands the players and enemies on this tile to the parent; the parent damages each object
	/// only once.
	/// </summary>
	private void Burn()
	{
		if (parent == null || parent.DamagedObjects == null)
			return;

		LevelManager level_manager = LevelManager.Instance;

		if (level_manager.Players != null)
		{
			foreach (Player player in level_manager.Players)
			{
				if (player != null && player.Tile == Tile)
					parent.DoDamage(player.gameObject, Tile);
			}
		}

		foreach (Enemy enemy in Enemy.FindEnemies(Tile))
		{
			parent.DoDamage(enemy.gameObject, Tile);
		}
	}

	private void PutOut()
	{
		if (!itIsBurning)
			return;

		itIsBurning = false;
		flameTable.Remove(this);

		// Another flame on the tile keeps it HAZARD; the last one restores what was there.
		if (TileGrid != null && !IsTileBurning(TileGrid, Tile))
			RemoveOverrideTileType();
	}

	private static bool IsTileBurning(TileGrid tile_grid, Point tile)
	{
		if (flameTable == null)
			return false;

		foreach (Flame flame in flameTable)
		{
			if (flame.TileGrid == tile_grid && flame.Tile == tile)
				return true;
		}

		return false;
	}
}
