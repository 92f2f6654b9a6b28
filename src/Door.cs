using System;

/// <summary>
/// A door of a storey: the tile it sits on, in storey coordinates, and whether it needs a key or
/// leads out of the level.
/// </summary>
[Serializable]
public class Door
{
    public Point position;
    public bool isLocked;
    public bool isLevelExit;

    public Door()
    {
    }

    public Door(Point min, bool is_locked, bool is_level_exit)
    {
        this.position = new Point(min);
        this.isLocked = is_locked;
        this.isLevelExit = is_level_exit;
    }
}
