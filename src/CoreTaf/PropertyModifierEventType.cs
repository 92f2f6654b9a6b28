/*
 * Marks the start and end of invulnerability as property modifier events.
 */
namespace CoreTaf
{
    public enum PropertyModifierEventType : int
    {
        INVULNERABILITY_START,
        INVULNERABILITY_END,

    }
}
