/*
 * Returns the half-wheat prefab for a type-zero tile whose upper neighbor (y + 1) is a wall; the
 * top row is skipped to keep y + 1 inside the grid.
 */
using UnityEngine;

public class RanchWallTileset : SubTilesetRefactor
{
	public GameObject halfWheatPrefab;

	public override void Initialize()
	{
	}

	public override bool GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab)
	{
		if ((byte)tile_type == 0)
		{
			if (y < tile_grid.Height - 1 && tile_grid.GetTileType(x, y + 1) == TileType.WALL)
			{
				prefab = halfWheatPrefab;
				return true;
			}

		}
		prefab = null;
		return false;
	}

}
