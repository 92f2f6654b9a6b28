/*
 * Places a bomb from a prefab on the player's current tile, and only when that tile is one of a
 * fixed set of walkable types. Bomb strength and fuse timing come from the player's bomb stats. A
 * detonator-fused prefab also equips a detonator item.
 */
using Fx;
using UnityEngine;
using Utility.Audio;

public class Bombs : ActiveItem
{
	public Bomb bombPrefab;

	/// <summary>
	/// Falls back to DEFAULT when no prefab is assigned, so callers can query the fuse safely.
	/// </summary>
	public FuseType Fuse { get { return bombPrefab != null ? bombPrefab.Fuse : FuseType.DEFAULT; } }

	protected override bool UseInternal(Player player)
	{
		// Any tile type not listed (walls, chests, existing bombs and so on) makes the use fail
		// without spawning anything.
		switch (player.GetTileType())
		{
			case TileType.FLOOR:
			case TileType.PATH:
			case TileType.DOOR_OPEN:
			case TileType.BLOCKS_ENEMY:
			case TileType.FLOOR_BRIDGE:
			case TileType.ENEMY:
				return spawnBomb(player);

			default:
				return false;
		}
	}

	private bool spawnBomb(Player player)
	{
		// Equips the detonator before the bomb exists, so the player can trigger it once it is
		// placed.
		if (bombPrefab.Fuse == FuseType.DETONATOR)
		{
			player.Data.EquipItem(ItemManager.Instance.GetItem(ItemType.BOMB_DETONATOR) as EquipableItem, 1);
		}

		BombSpawner spawner = new BombSpawner(player: player, col: player.Tile.x, row: player.Tile.y);
		spawner.Power = (int)player.Data.Bomb.FlameCount;
		spawner.TimerTicks = (int)(Property)player.Data.Bomb.Timer;
		spawner.Initialize(bombPrefab.gameObject);

		// The bomb marks its tile itself, as an override that gives the old type back when it goes off.
		if (LevelManager.Instance.CurrentRoom.MainGrid.SetTileSpawner(spawner, false) == true)
		{
			AudioManager.Instance.Play(AudioTrigger.BOMB_USE);
			spawner.Spawn(LevelManager.Instance.CurrentRoom.MainGrid);
		}

		// Use counts as successful once the tile check passed, whether or not the grid accepted
		// the spawner.
		return true;
	}
}
