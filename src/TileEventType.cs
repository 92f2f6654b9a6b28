/// <summary>
/// Tile event kinds, running from BOSS_MOVE_TILE (0) to SPAWN (4).
/// </summary>
public enum TileEventType {
    BOSS_MOVE_TILE,
    BOMB_DETONATION,
    EVIL_GOAT_HEAD_BUTT,
    WOLF_JUMP,
    SPAWN
}
