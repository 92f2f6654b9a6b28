/*
 * Names the kinds of area: a default one and a shop.
 */
namespace CoreTaf
{
    public enum AreaType
    {
        Default,
        Shop,
    }
}
