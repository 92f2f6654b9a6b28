using UnityEngine;

/// <summary>
/// Picks a bridge piece from the four direct neighbours: [1, 2] above, [1, 0] below, [0, 1] left
/// and [2, 1] right.
/// </summary>
internal class BridgeTileset : SubTilesetRefactor
{
	public GameObject bridgeHorizontal;
	public GameObject bridgeVertical;
    public GameObject bridgeTop;
	public GameObject bridgeRight;
	public GameObject bridgeBottom;
	public GameObject bridgeLeft;

	public override void Initialize ()
	{
	}

	public override bool GetTilePrefab (TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab)
	{
		prefab = null;
		if (tile_type == TileType.BRIDGE)
		{
			// 3x3 window with this tile at [1, 1]. A vertical neighbour takes priority over a
			// horizontal one. A bridge with no bridge neighbour gets no prefab and returns false.
			TileType[,] neighborhood = tile_grid.GetTileNeighborhood(x, y, 1);

			// Neighboring tiles are north or south, since there is another bridge there
			if (neighborhood[1, 2] == TileType.BRIDGE || neighborhood[1, 0] == TileType.BRIDGE)
			{
				// A vertical bridge (also used resursively for end bridge)
				prefab = bridgeVertical;

				// end tile top
				if (neighborhood[1, 2] != TileType.BRIDGE)
				{
					// A bridge below but none above makes this the top end.
					prefab = bridgeTop;
				}
				// end tile bottom
				else if (neighborhood[1, 0] != TileType.BRIDGE)
				{
					prefab = bridgeBottom;
				}
			}
			// Neighboring tiles are east or west, since there is a bridge to the left or right
			else if (neighborhood[0, 1] == TileType.BRIDGE || neighborhood[2, 1] == TileType.BRIDGE)
			{
				// Horizontal bridge
				prefab = bridgeHorizontal;

				// end tile left
				if (neighborhood[0, 1] != TileType.BRIDGE)
				{
					prefab = bridgeLeft;
				}
				// end tile right
				else if (neighborhood[2, 1] != TileType.BRIDGE)
				{
					prefab = bridgeRight;
				}
			}
		}
		return prefab != null;
	}


}
