using System.Collections.Generic;

/// <summary>
/// The tiles an explosive would set on fire if it went off now: its own tile and, in each of the
/// four directions, up to its power in tiles. Open floor lets the fire on; a block, chest, bomb or
/// barrel is reached but ends the arm; anything else ends it before. Indestructible fire is not
/// limited by power. Kept up to date until the explosive detonates.
/// </summary>
public class ExplosiveAreaOffEffect
{
	private static readonly Point[] DIRECTIONS = new Point[] { new Point(0, 1), new Point(1, 0), new Point(0, -1), new Point(-1, 0) };

	private List<Point> tileTable;

	public ExplosiveAreaOffEffect()
	{
		tileTable = new List<Point>();
	}

	public bool Contains(Point tile)
	{
		return tileTable.Contains(tile);
	}

	public void Update(Explosive explosive)
	{
		if (explosive.HasDetonated)
			return;

		tileTable.Clear();

		TileGrid tile_grid = explosive.TileGrid;
		if (tile_grid == null || explosive.Tile == null)
			return;

		tileTable.Add(explosive.Tile);

		bool is_indestructible = ExplosiveType.Indestructible == (explosive.Type & ExplosiveType.Indestructible);
		bool is_unthrowable = ExplosiveType.Unthrowable == (explosive.Type & ExplosiveType.Unthrowable);
		int reach = is_indestructible ? tile_grid.Width + tile_grid.Height : explosive.Power;

		foreach (Point direction in DIRECTIONS)
		{
			Point tile = explosive.Tile;

			for (int i = 0; i < reach; ++i)
			{
				tile = tile + direction;

				bool goes_on;
				switch (tile_grid.GetTileType(tile.x, tile.y))
				{
				case TileType.FLOOR:
				case TileType.PATH:
				case TileType.BRIDGE:
				case TileType.BLOCKS_ENEMY:
				case TileType.DOOR_OPEN:
				case TileType.FLOOR_BRIDGE:
				case TileType.BOSS_HATCH:
				case TileType.HAZARD:
					goes_on = true;
					break;

				case TileType.DESTRUCTIBLE:
				case TileType.CHEST_SPECIAL:
					goes_on = is_unthrowable;
					break;

				case TileType.BOMB:
				case TileType.BARREL:
				case TileType.BLOCKED:
					goes_on = false;
					break;

				default:
					tile = null;
					goes_on = false;
					break;
				}

				if (tile != null)
					tileTable.Add(tile);

				if (!goes_on)
					break;
			}
		}
	}
}
