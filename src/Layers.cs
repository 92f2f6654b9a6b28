/// <summary>
/// The physics layers the tiles use.
/// </summary>
public static class Layers
{
    public enum Layer
    {
        Default = 0,
        TransparentFX = 1,
        IgnoreRaycast = 2,
        Water = 4,
        UI = 5,
        Climb = 8
    }
}
