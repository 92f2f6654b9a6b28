/*
 * Creates floor tiles by instantiating one of six assigned prefabs chosen directly by tile type,
 * and returns false with a null instance for any other type. GetTilePrefab always reports nothing,
 * and the location overload of GetTileInstance throws NotSupportedException, so only the type-only
 * overload produces objects. The transition tileset table is held here but not read by this class.
 */
using UnityEngine;
		
	/// <summary>
	/// Floor tile set.
	/// </summary>
	public class FloorTileSet : SubTileset
	{
        public GameObject floorTile1;
        public GameObject floorTile2;
		public GameObject floorTile3;
		public GameObject floorTile4;
		public GameObject floorTile5;
		public GameObject floorTileWater;
		public TransitionTileset[] transitionTilesetTable;

    public override bool GetTileInstance(TileType tile_type, Location location, out GameObject instance)
    {
        throw new System.NotSupportedException();
    }

    public override bool GetTileInstance(TileType tile_type, out GameObject instance)
    {
        switch (tile_type)
        {
            case TileType.FLOOR_TILE_1:
                instance = Instantiate(floorTile1);
                break;
            case TileType.FLOOR_TILE_2:
                instance = Instantiate(floorTile2);
                break;
			case TileType.FLOOR_TILE_3:
				instance = Instantiate(floorTile3);
				break;
			case TileType.FLOOR_TILE_4:
				instance = Instantiate(floorTile4);
				break;
			case TileType.FLOOR_TILE_5:
				instance = Instantiate(floorTile5);
				break;
			case TileType.FLOOR_TILE_WATER:
				instance = Instantiate(floorTileWater);
				break;
			// Unmatched types return false rather than throw, unlike the location overload.
			default:
                instance = null;
                return false;
        }
        return true;
    }

    /// <summary>
    /// This is the self initialization function. There's nothing here to be initialized.
    /// </summary>
    public override void Initialize ()
	{
	}

	public override bool GetTilePrefab (TileType tile_type, out GameObject prefab)
	{
        prefab = null;
        return false;
	}
}
