/// <summary>
/// Player event kinds, running from MOVE (0) to TURN_START (6).
/// </summary>
public enum PlayerEventType {
    MOVE,
    DEATH,
    DETONATE,
    DROP_BOMB,
    PLAYER_TILE_UPDATE,
    ROOM_CHANGE,
    TURN_START
}
