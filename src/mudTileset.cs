using UnityEngine;

internal class mudTileset : SubTilesetRefactor
{
	public GameObject mud;
	public GameObject mudTop;
	public GameObject mudBottom;
	public GameObject mudAlone;

	public override bool GetTilePrefab (TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab)
	{
		prefab = null;
		if (tile_type == TileType.FLOOR_TILE_1) {
			// Check if it's bordering muddy fields just bellow
			TileType[,] neighborhood = tile_grid.GetTileNeighborhood (x, y, 1);


			int indexOfThisVertForMud = 0, indexOfYForMud;

			// Mud goes on every second column, starting at 1 when Padding is even and at 0
			// otherwise. Padding 2 gives columns 1, 3, 5.
			if (tile_grid.Padding % 2 == 0) {
				indexOfThisVertForMud = 1;
			}
			for (int i = 0; i < tile_grid.Height; i++) {
				for (int j = indexOfThisVertForMud; j < tile_grid.Width; j += 2) {
					tile_grid.IsValidIndex(j, i, out int mudCreationIndex);
					tile_grid.IsValidIndex(x, y, out indexOfYForMud);
					// The scan compares grid indices, so it matches when (x, y) lies on one of
					// those columns.
					if (mudCreationIndex == indexOfYForMud)
					{

						// [1, 2] is above and [1, 0] below. A run of mud gets mudTop at one end
						// and mudBottom at the other, and a lone tile gets mudAlone.
						prefab = mud;

                        // this tile type is dependent on what comes above it. 
                        if (neighborhood[1, 2] != tile_type && neighborhood[1, 0] == tile_type)
                        {
                            prefab = mudTop;
                        }

						// this tile type is dependent on what comes below it.
						if (neighborhood[1, 2] == tile_type && neighborhood[1, 0] != tile_type)
						{
							prefab = mudBottom;
						}

						// if it's a freestanding tile
						if (neighborhood[1, 2] != tile_type && neighborhood[1, 0] != tile_type)
						{
							prefab = mudAlone;
						}

						return true;
                    }
				}
			}
		}
		
		// Reached only for other tile types or off-pattern columns, so it returns false.
		return prefab != null;
	}

	public override void Initialize ()
	{
	}
}
