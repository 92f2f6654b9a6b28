using UnityEngine;

/// <summary>
/// Spawner of a bomb dropped on a tile: the bomb gets its owner, power and timer when placed.
/// </summary>
public class BombSpawner : TileSpawner
{
    private TileBehaviour owner;

    public BombSpawner(TileBehaviour player, int col, int row) : base(TileType.BOMB, col, row)
    {
        owner = player;
    }

    public int Power { get; set; }

    public int TimerTicks { get; set; }

    protected override void InitializeInstance(TileGrid tile_grid)
    {
        Bomb bomb = Instance.GetComponent<Bomb>();

        if (bomb == null)
        {
            base.InitializeInstance(tile_grid);
            return;
        }

        bomb.TimerTicks = TimerTicks;
        bomb.Initialize(owner, Tile, Power);
    }
}
