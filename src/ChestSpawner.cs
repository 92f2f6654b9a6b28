using UnityEngine;

/// <summary>
/// Spawner of an indestructible item chest. It remembers that the chest was opened, so the chest
/// placed again when the room is entered anew shows as opened.
/// </summary>
public class ChestSpawner : TileSpawner
{
    public bool itIsOpened;

    public ChestSpawner(TileType tile_type, int x, int y) : base(tile_type, x, y)
    {
        itIsOpened = false;
    }

    protected override void InitializeInstance(TileGrid tile_grid)
    {
        base.InitializeInstance(tile_grid);

        IndestructibleItemContainer container = Instance.GetComponent<IndestructibleItemContainer>();

        if (container != null)
        {
            container.spawner = this;

            if (itIsOpened)
            {
                container.ToggleOpen();
            }
            else if (container.OnOpened != null)
            {
                container.OnOpened.AddListener(OnOpened);
            }
        }
    }

    private void OnOpened()
    {
        itIsOpened = true;
    }
}
