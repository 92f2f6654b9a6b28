/*
 * Delegates the prefab choice to an ordered list of transition tilesets and returns the first
 * match. The grid overload first fetches the radius-one neighborhood around (x, y) so each set can
 * inspect the neighbors.
 */
using UnityEngine;

public class FloorTilesetRefactor : SubTilesetRefactor
{

	public TransitionTileset[] transitionTilesetTable;

	public override void Initialize ()
	{
	}

	public override bool GetTilePrefab (TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab)
	{
		TileType[,] neighborhood = tile_grid.GetTileNeighborhood (x, y, 1);
		// A null neighborhood skips every set and yields false.
		if (neighborhood != null) {
			foreach (TransitionTileset set in transitionTilesetTable) {
				if (set.GetTilePrefab (tile_type, neighborhood, out prefab)) {
					return true;
				}
			}
		}
        
        prefab = null;
		return false;
	}

	public override bool GetTilePrefab (TileType tile_type, out GameObject prefab)
	{
		foreach (TransitionTileset set in transitionTilesetTable) {
			if (set.GetTilePrefab (tile_type, out prefab)) {
				return true;
			}
		}
        prefab = null;
        return false;
    }
}
