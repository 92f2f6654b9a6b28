/*
 * Splits part of a room into a rectangle of candidate tiles for placing enemies procedurally. The
 * constructor classifies every tile in the half-open range from min to max and keeps the available
 * ones in a separate list. Each spawnEnemy call picks a random available tile and removes the 3x3
 * block around it from that list, so enemies in one zone never stand on adjacent tiles. The number
 * of enemies per remaining tile (getEnemyDensity) and HasFreeTile let a caller compare zones. The
 * visualization members only change the tiles' debug colours.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProceduralEnemySpawnerZone
{
    public Point min;
    public Point max;

    /// <summary>
    /// Holds every tile in the rectangle; availableTiles is a subset that shrinks as enemies are
    /// placed.
    /// </summary>
    public List<ProceduralEnemySpawnerTile> grid;
    public List<ProceduralEnemySpawnerTile> availableTiles;
    public int enemyInZone = 0;
    int sumPosition;

    public bool isAdjacentFromPlayerSpawn;

    public int TileCount { get; private set; }

    /// <summary>
    /// Setting the value recolours the whole grid by its parity, giving neighbouring zones with
    /// consecutive values different colours.
    /// </summary>
    public int SumPosition { get { return sumPosition;}
        set { 
                sumPosition = value;
                if(grid!=null)
                {
                    Color c = (value % 2 == 0) ? new Color(255, 0, 255, 0.2f): new Color(0, 0, 255, 0.2f);
                    foreach (ProceduralEnemySpawnerTile procedural in grid)
                    {
                        procedural.Color = c;
                    }
                }
            } 
      }


    public ProceduralEnemySpawnerZone(Room room, Point min, Point max, System.Collections.Generic.List<Point> fire_patch_tiles)
    {
        // The rectangle excludes max, so min (0,0) and max (4,3) give 12 tiles.
        int size = (max.x - min.x) * (max.y - min.y);
        int safe_zone_amount = 0;

        this.min = min;
        this.max = max;
        grid = new List<ProceduralEnemySpawnerTile>(size);
        availableTiles = new List<ProceduralEnemySpawnerTile>(size/2);

        for (int y = min.y; y < max.y; y++)
        {
            for (int x = min.x; x < max.x; x++)
            {
                Point p = new Point(x, y);
                // Each tile gets its type, whether it lies within 3 of a safe zone, and whether it
                // is a fire patch; the tile class decides from these whether it is Available, Safe
                // or neither.
                ProceduralEnemySpawnerTile c = new ProceduralEnemySpawnerTile(p, room.GetTileType(x, y, false), room.IsInSafeZone(p, 3), fire_patch_tiles.Contains(p));

                grid.Add(c);

                if (c.AvailabliltyState == ProceduralEnemySpawnerTile.Availablity.Available)
                {
                    availableTiles.Add(c);
                }

                if (c.AvailabliltyState == ProceduralEnemySpawnerTile.Availablity.Safe)
                {
                    safe_zone_amount += 1;
                }
            }
        }

        isAdjacentFromPlayerSpawn = IsCloseToPlayerSpawn(room, min, max);
        // Safe tiles count for one fifth each. For example, 7 available tiles and 5 safe tiles
        // give 7 + 1 = 8.
        TileCount = availableTiles.Count + (safe_zone_amount/5);
    }

    public SpawnSingle spawnEnemy(SpawnableType spawnable_type)
    {
        // Needs at least one available tile, which HasFreeTile reports; the list is not refilled.
        int random = Random.Range(0, availableTiles.Count);
        Point spawnTile = availableTiles[random].Tile;

        Point minusOne = new Point(spawnTile.x - 1, spawnTile.y - 1);
        Point plusOne = new Point(spawnTile.x + 1, spawnTile.y + 1);

        // Removes the chosen tile and its up to eight neighbours that are still available.
        setSpawn(minusOne, plusOne, spawnTile);

        SpawnSingle obj = new SpawnSingle(spawnable_type, spawnTile);
        enemyInZone++;
        return obj;
    }

    public void setSpawn(Point start, Point end, Point spawnTile)
    {
        for (int x = start.x; x <= end.x; x++)
        {
            for (int y = start.y; y <= end.y; y++)
            {
                
                // A linear search per cell, so cells outside the zone or already taken are simply
                // skipped.
                ProceduralEnemySpawnerTile p = availableTiles.Find(t => t.Tile.x == x && t.Tile.y == y);
                
                if (p != null)
                {
                    if (spawnTile.x == p.Tile.x)
                    {
                        if (spawnTile.y == p.Tile.y)
                        {
                            // Marks the spawn tile white in the visualization before it leaves the
                            // available list.
                            p.Color = new Color(255, 255, 255, 0.2f);
                        }
                    }
                    availableTiles.Remove(p);
                   
                }
            
            }
        }
    }

    public float getEnemyDensity()
    {
        if(availableTiles.Count != 0)
        {
            // For example, 2 enemies and 8 remaining tiles give 0.25.
            return (float)enemyInZone / availableTiles.Count;
        } else
        {
            // A zone with no free tile returns a huge value, so it always ranks as the densest.
            return int.MaxValue;
        }
    }

    public void ToggleVisualization()
    {
        if (grid == null)
        {
            return;
        }

        foreach (ProceduralEnemySpawnerTile vizualization_tile in grid)
        {
            vizualization_tile.ToggleVizualization();
        }
    }

    public void DisableVisualization()
    {
        if (grid == null)
        {
            return;
        }

        foreach (ProceduralEnemySpawnerTile vizualization_tile in grid)
        {
            vizualization_tile.DisableVisualization();
        }
    }

    public bool HasFreeTile()
    {
        return availableTiles.Count > 0;
    }

    public bool IsCloseToPlayerSpawn(Room room, Point min, Point max)
    {
        if(room.SafeZones != null)
        {
            foreach (Point player_movingarea in room.SafeZones)
            {
                // For each safe-zone point, the zone counts as close when its max edge is within 5
                // (inclusive), or its min edge within less than 5, on x, and the same holds on y.
                if (Mathf.Abs(max.x - player_movingarea.x) <= 5 || Mathf.Abs(min.x - player_movingarea.x) < 5)
                {
                    if (Mathf.Abs(max.y - player_movingarea.y) <= 5 || Mathf.Abs(min.y - player_movingarea.y) < 5)
                    {
                        return true;
                    }
                }
            }
        }
    
        return false;
    }
}
