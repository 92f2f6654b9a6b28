/// <summary>
/// Tile kinds used for editing; NONE is 0 and the default, and it is a separate value from EMPTY,
/// the last member.
/// </summary>
public enum EditorTileType
{
    NONE,
    FLOOR,
    PATH,
    WALL,
    WALL_SECRET,
    DESTRUCTIBLE,
    INDESTRUCTIBLE,
    CHEST_SPECIAL,
    CHEST_INDESTRUCTIBLE,
    BRIDGE,
    PLAYER_SPAWN,
    PICKUP_SPAWN,
    CHEST_INDESTRUCTIBLE_COIN_SLOT,
    CHEST_INDESTRUCTIBLE_PINATA,
    CHEST_INDESTRUCTIBLE_TIMER,
    EMPTY
}
