/*
 * Lists border pieces as byte values: four sides, inner and outer corners, and Full.
 */
namespace CoreTaf
{
    public enum BorderType : byte
    {
        /// <summary>
        /// None is zero, so a default BorderType means no border.
        /// </summary>
        None,

        Top,
        Right,
        Bottom,
        Left,

        InnerTopLeft,
        InnerTopRight,

        InnerBottomRight,
        InnerBottomLeft,

        OuterTopLeft,
        OuterTopRight,

        OuterBottomRight,
        OuterBottomLeft,

        Full,
    }
}
