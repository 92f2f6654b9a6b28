using UnityEngine;

public static class EditorTileHelper {
    /// <summary>
    /// Set the given tile type over the area defined by each corner.
    /// </summary>
    /// <param name="it_generates_indestructibles">Fill in non generator tiles with indestructible tiles in the pattern depicted by TileGrid.Padding.</param>
    public static void SetTileType(TileGrid tile_grid, TileType tile_type, Point min, Point max, bool it_generates_indestructibles) {
        // A one-tile ring around the area is re-evaluated too; the example above re-checks x and y
        // from 1 to 4.
        Point          outside_min = min + new Point(-1, -1);
        Point          outside_max = max + new Point(1,  1);

        for(int j = min.y;   j < max.y;   ++j) {
            for(int i = min.x;   i < max.x;   ++i) {
                tile_grid.SetTileType(i, j, tile_type, false, false);
            }
        }

        // Fix all the tile types in the placed region
        for(int j = outside_min.y;   j < outside_max.y;   ++j) {
            for(int i = outside_min.x;   i < outside_max.x;   ++i) {
                // Cells outside the grid are skipped inside EvaluateTileType.
                EvaluateTileType(tile_grid, i, j, it_generates_indestructibles);
            }
        }

        // The grid is updated once, over the expanded area, after every tile is set.
        tile_grid.Update(outside_min, outside_max);
    }

    private static void EvaluateTileType(TileGrid tile_grid, int x, int y, bool it_generates_indestructibles) {
        if(-1 < x && x < tile_grid.Width && -1 < y && y < tile_grid.Height) {
            TileType  tile_type = tile_grid.GetTileType(x, y);
            switch(tile_type) {
            // For walls and open tiles, we want to recalculate the types of the surrounding tiles.
            case TileType.NONE: case TileType.WALL: case TileType.EMPTY:
                // Untangle tiles that are made deeply embedded in walls by comparing the neighborhood of a tile;
                // if any of them are not wall or empty, we can assume that this particular tile is not going to be a wall.
                TileType[,]  neighborhood       = tile_grid.GetTileNeighborhood(x, y, 1);
                // Any tile in the neighborhood other than NONE, EMPTY or WALL turns this tile into
                // FLOOR; otherwise it keeps its type.
                foreach(TileType go_no_go_tile in neighborhood) {
                    if(go_no_go_tile != TileType.NONE && go_no_go_tile != TileType.EMPTY && go_no_go_tile != TileType.WALL) {
                        tile_grid.SetTileType(x, y, TileType.FLOOR, false, false);
                        return;
                    }
                }
                tile_grid.SetTileType(x, y, tile_type, false, false);
                break;
            // Fill in the pattern with indestructibles in place of available tiles.
            case TileType.FLOOR:
                if(it_generates_indestructibles) {
                    // Even padding puts indestructibles on odd x and y, odd padding on even x and
                    // y; with padding 2, (3,5) becomes indestructible and (4,5) stays floor.
                    if(tile_grid.Padding % 2 == 0) {
                        if(x % 2 == 1 && y % 2 == 1) {
                            tile_grid.SetTileType(x, y, TileType.INDESTRUCTIBLE, false, false);
                        }
                    }
                    else if(x % 2 == 0 && y % 2 == 0) {
                        tile_grid.SetTileType(x, y, TileType.INDESTRUCTIBLE, false, false);
                    }
                }
                break;

            }
        }
    }
}
