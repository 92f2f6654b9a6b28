/// <summary>
/// The piece a wall tile shows, from the sides its floor neighbours lie on (TileHelper.GetWallType).
/// </summary>
public enum WallType
{
    NONE,
    TOP,
    RIGHT,
    BOTTOM,
    LEFT,
    TOP_LEFT_INNER,
    BOTTOM_LEFT_INNER,
    TOP_RIGHT_INNER,
    BOTTOM_RIGHT_INNER,
    BOTTOM_RIGHT_OUTER,
    BOTTOM_LEFT_OUTER,
    TOP_RIGHT_OUTER,
    TOP_LEFT_OUTER
}
