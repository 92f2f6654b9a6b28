/// <summary>
/// Tile type names for special items of the grid, cast to TileType where used.
/// </summary>
public static class ITEM
{
    public static class Chest
    {
        public static class Indestructible
        {
            public const TileType Coin = TileType.CHEST_INDESTRUCTIBLE_COIN_SLOT;
            public const TileType Pinata = TileType.CHEST_INDESTRUCTIBLE_PINATA;
            public const TileType Timer = TileType.CHEST_INDESTRUCTIBLE_TIMER;
        }
    }

    public static class Wall
    {
        /// <summary>
        /// The water plane under a room.
        /// </summary>
        public const TileType Waterfall = TileType.FLOOR_TILE_WATER;
    }
}
