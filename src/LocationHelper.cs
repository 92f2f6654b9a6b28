/// <summary>
/// Helpers over Location.
/// </summary>
public static class LocationHelper
{
    /// <summary>
    /// The location on the other side: TOP and BOTTOM, LEFT and RIGHT, and the corners across. COUNT and NONE
    /// stay as they are.
    /// </summary>
    public static Location GetOpposite(this Location location)
    {
        if (location < Location.TOP_LEFT || location >= Location.COUNT)
        {
            return location;
        }
        return (Location)(((int)location + 4) % (int)Location.COUNT);
    }
}
