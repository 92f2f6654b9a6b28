using System;
using UnityEngine;

/// <summary>
/// The wall pieces of a tileset by WallType, used where a room entrance closes, and the pieces of
/// the other tile types an entrance shows.
/// </summary>
public class WallTileset : MonoBehaviour
{
    [Serializable]
    public struct WallPrefab
    {
        public WallType wallType;
        public GameObject prefab;
        public GameObject secretPrefab;
    }

    [SerializeField]
    private WallPrefab[] wallPrefabTable;

    [SerializeField]
    private Tileset.TilePrefab[] tilePrefabTable;

    /// <summary>
    /// A new wall piece of wall_type; a WALL_SECRET gets the secret piece where there is one.
    /// Null when the set has no piece.
    /// </summary>
    public GameObject GetTileInstance(TileType tile_type, WallType wall_type)
    {
        if (wallPrefabTable != null)
        {
            foreach (WallPrefab entry in wallPrefabTable)
            {
                if (entry.wallType == wall_type)
                {
                    GameObject prefab = tile_type == TileType.WALL_SECRET && entry.secretPrefab != null ? entry.secretPrefab : entry.prefab;

                    return prefab == null ? null : Instantiate(prefab);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// A new piece for tile_type; null when the set has none.
    /// </summary>
    public GameObject GetTileInstance(TileType tile_type)
    {
        if (tilePrefabTable != null)
        {
            foreach (Tileset.TilePrefab entry in tilePrefabTable)
            {
                if (entry.tileType == tile_type)
                {
                    return entry.prefab == null ? null : Instantiate(entry.prefab);
                }
            }
        }

        return null;
    }
}
