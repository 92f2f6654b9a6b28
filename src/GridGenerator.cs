using System;
using UnityEngine;

/// <summary>
/// Fills the floor of a room grid: indestructible pillars on every second tile of the play area
/// (the tiles at odd offsets from the padding on both axes), and destructible blocks on the other
/// floor tiles with a chance drawn once per grid from DestructibleSpawnChance (min, max).
/// </summary>
[Serializable]
public class GridGenerator
{
    [SerializeField]
    private bool generateIndestructibles = true;

    [SerializeField]
    private bool generateDestructibles = true;

    [SerializeField]
    private Vector2 destructibleSpawnChance = new Vector2(0.25f, 0.25f);

    public GridGenerator()
    {
    }

    public GridGenerator(bool generate_indestructibles, bool generate_destructibles, Vector2 destructible_spawn_chance)
    {
        generateIndestructibles = generate_indestructibles;
        generateDestructibles = generate_destructibles;
        destructibleSpawnChance = destructible_spawn_chance;
    }

    public bool GenerateIndestructibles
    {
        get { return generateIndestructibles; }
        set { generateIndestructibles = value; }
    }

    public bool GenerateDestructibles
    {
        get { return generateDestructibles; }
        set { generateDestructibles = value; }
    }

    public Vector2 DestructibleSpawnChance
    {
        get { return destructibleSpawnChance; }
        set { destructibleSpawnChance = value; }
    }

    /// <summary>
    /// Writes the generated tiles into the grid's table.
    /// </summary>
    public void GenerateGrid(TileGrid main_grid, int padding)
    {
        TileType[] grid_table = main_grid.TileTable;
        int width = main_grid.Width;
        int height = main_grid.Height;

        if (generateIndestructibles)
        {
            GenerateIndestructibleTiles(grid_table, width, height, padding);
        }

        if (generateDestructibles)
        {
            float chance = UnityEngine.Random.Range(destructibleSpawnChance.x, destructibleSpawnChance.y);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int index = y * width + x;

                    if (grid_table[index] == TileType.FLOOR && !IsPillarTile(x, y, padding) && UnityEngine.Random.value < chance)
                    {
                        grid_table[index] = TileType.DESTRUCTIBLE;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns the floor tiles at pillar positions into INDESTRUCTIBLE; other tiles stay.
    /// </summary>
    public void GenerateIndestructibleTiles(TileType[] grid_table, int width, int height, int padding)
    {
        for (int y = padding; y < height - padding; y++)
        {
            for (int x = padding; x < width - padding; x++)
            {
                int index = y * width + x;

                if (IsPillarTile(x, y, padding) && grid_table[index] == TileType.FLOOR)
                {
                    grid_table[index] = TileType.INDESTRUCTIBLE;
                }
            }
        }
    }

    private static bool IsPillarTile(int x, int y, int padding)
    {
        return x >= padding && y >= padding && (x - padding) % 2 == 1 && (y - padding) % 2 == 1;
    }
}
