/*
 * Reports a wall tile as handled when the tile directly above it (y + 1) is floor, path,
 * destructible or hazard, and returns false otherwise; the out prefab is always null.
 */
using UnityEngine;

namespace Assets.Scripts.Level.Tile.Set.Refactor
{
	public class ForestWallTileset : SubTilesetRefactor
	{
		public override void Initialize()
		{
		}

		public override bool GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab)
		{
			prefab = null;

			if (tile_type == TileType.WALL)
			{
				TileType type = tile_grid.GetTileType(x, y + 1);

				switch (type)
				{
					case TileType.BLOCKED:
						break;
					case TileType.FLOOR:
					case TileType.PATH:
					case TileType.DESTRUCTIBLE:
					case TileType.HAZARD:
						return true;
				}
			}

			return false;
		}
	}
}
