using System;
using System.Collections.Generic;
using UnityEngine;
using Utility.Audio;

/// <summary>
/// The look of a level: which prefab stands on each tile type, the walls, the shadow colour and
/// the audio of the level. A tile's prefab is looked up first in the sub tilesets that read the
/// grid around the tile (SubTilesetRefactor), then in the sub tilesets by type (SubTileset), then
/// in the plain table of this tileset.
/// </summary>
public class Tileset : MonoBehaviour
{
    /// <summary>
    /// One entry of the plain table: the prefab that stands on a tile type.
    /// </summary>
    [Serializable]
    public struct TilePrefab
    {
        public TileType tileType;
        public GameObject prefab;
    }

    [SerializeField]
    protected TilePrefab[] tilePrefabTable;

    [SerializeField]
    protected WallTileset wallTileset;

    [SerializeField]
    protected AudioTrigger musicAudioTrigger;

    [SerializeField]
    protected AudioTrigger ambienceAudioTrigger;

    [SerializeField]
    protected AudioTrigger ambienceSFXAudioTrigger;

    [SerializeField]
    protected int coinChestPrice = 10;

    public Color shadowColor = new Color(0f, 0f, 0f, 0.5f);

    [NonSerialized]
    private Dictionary<TileType, GameObject> tilePrefabDictionary;

    [NonSerialized]
    private SubTilesetRefactor[] subTilesetRefactorTable;

    [NonSerialized]
    private SubTileset[] subTilesetTable;

    public bool ItIsInitialized { get { return tilePrefabDictionary != null; } }

    public WallTileset WallTileset { get { return wallTileset; } }

    public AudioTrigger MusicAudioTrigger { get { return musicAudioTrigger; } }

    public AudioTrigger AmbienceAudioTrigger { get { return ambienceAudioTrigger; } }

    public AudioTrigger AmbienceSFXAudioTrigger { get { return ambienceSFXAudioTrigger; } }

    public int CoinChestprice { get { return coinChestPrice; } }

    /// <summary>
    /// Gathers the sub tilesets of this object and its children, initializes them and builds the
    /// plain table. A later entry for the same tile type replaces an earlier one.
    /// </summary>
    public virtual void Initialize()
    {
        tilePrefabDictionary = new Dictionary<TileType, GameObject>();

        if (tilePrefabTable != null)
        {
            foreach (TilePrefab entry in tilePrefabTable)
            {
                tilePrefabDictionary[entry.tileType] = entry.prefab;
            }
        }

        subTilesetRefactorTable = GetComponentsInChildren<SubTilesetRefactor>(true);
        foreach (SubTilesetRefactor sub_tileset in subTilesetRefactorTable)
        {
            sub_tileset.Initialize();
        }

        subTilesetTable = GetComponentsInChildren<SubTileset>(true);
        foreach (SubTileset sub_tileset in subTilesetTable)
        {
            sub_tileset.Initialize();
        }
    }

    /// <summary>
    /// The prefab for the tile at (x, y) of the grid, or null when nothing stands there.
    /// </summary>
    public GameObject GetTilePrefab(TileGrid tile_grid, int x, int y)
    {
        return GetTilePrefab(tile_grid.GetTileType(x, y), tile_grid, x, y);
    }

    /// <summary>
    /// The prefab for tile_type placed at (x, y) of the grid. A sub tileset that claims the tile
    /// decides, even when it answers with no prefab.
    /// </summary>
    public GameObject GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y)
    {
        if (!ItIsInitialized)
        {
            Initialize();
        }

        GameObject prefab;

        foreach (SubTilesetRefactor sub_tileset in subTilesetRefactorTable)
        {
            if (sub_tileset.GetTilePrefab(tile_type, tile_grid, x, y, out prefab))
            {
                return prefab;
            }
        }

        return GetTilePrefab(tile_type);
    }

    /// <summary>
    /// The prefab for tile_type wherever it stands, or null when the tileset has none.
    /// </summary>
    public GameObject GetTilePrefab(TileType tile_type)
    {
        if (!ItIsInitialized)
        {
            Initialize();
        }

        GameObject prefab;

        foreach (SubTilesetRefactor sub_tileset in subTilesetRefactorTable)
        {
            if (sub_tileset.GetTilePrefab(tile_type, out prefab))
            {
                return prefab;
            }
        }

        foreach (SubTileset sub_tileset in subTilesetTable)
        {
            if (sub_tileset.GetTilePrefab(tile_type, out prefab))
            {
                return prefab;
            }
        }

        tilePrefabDictionary.TryGetValue(tile_type, out prefab);

        return prefab;
    }
}
