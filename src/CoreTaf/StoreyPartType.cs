/*
 * Names the top and bottom parts of a storey, and default or shop storeys.
 */
namespace CoreTaf
{
    public enum StoreyPartType
    {
        TOP,
        BOTTOM
    }
    public enum StoreyType
    {
        Default,
        Shop
    }
}
