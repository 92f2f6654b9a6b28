using UnityEngine;

/// <summary>
/// Part of a Tileset that answers by tile type alone, with a prefab or with a new instance.
/// </summary>
public abstract class SubTileset : MonoBehaviour
{
    public abstract void Initialize();

    /// <summary>
    /// True with the prefab when this set has one for tile_type.
    /// </summary>
    public abstract bool GetTilePrefab(TileType tile_type, out GameObject prefab);

    /// <summary>
    /// True with a new instance, owned by the caller, when this set has one for tile_type.
    /// </summary>
    public abstract bool GetTileInstance(TileType tile_type, out GameObject instance);

    public abstract bool GetTileInstance(TileType tile_type, Location location, out GameObject instance);
}
