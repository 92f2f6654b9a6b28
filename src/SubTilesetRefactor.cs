using UnityEngine;

/// <summary>
/// Part of a Tileset that picks a tile's prefab from the grid around it. Returning true claims the
/// tile, also with a null prefab (nothing is placed there).
/// </summary>
public abstract class SubTilesetRefactor : MonoBehaviour
{
    public abstract void Initialize();

    public abstract bool GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab);

    /// <summary>
    /// The prefab without a grid around it. A set that needs its neighbours claims nothing here.
    /// </summary>
    public virtual bool GetTilePrefab(TileType tile_type, out GameObject prefab)
    {
        prefab = null;
        return false;
    }
}
