/*
 * Identifies each item by a byte value, and names the fuse types as ints.
 */
namespace CoreTaf.Items
{
    public enum ItemId : byte
    {
        /// <summary>
        /// Values without explicit numbers count up from zero in declaration order, so BOMB_UP is 0
        /// and TRAP is 36. Inserting a member shifts every later value.
        /// </summary>
        BOMB_UP,
        FLAME_UP,
        HEALTH_UP,
        HEALTH_RESTORE,
        GOLD,
        KEY,
        COLT,
        MOLOTOV,
        NITRO_BOMB,
        CAMOUFLAGE,
        ROLL,
        JUMP,
        BOMB,
        BOMB_AVAILABLE,
        GOLD_COIN,
        GOLD_POUCH,
        GOLD_IGNOT,
        BARREL,
        BARREL_EXPLOSIVE,
        BARREL_EXPLOSIVE_POWER,
        BARREL_EXPLOSIVE_NITRO,
        BARREL_EXPLOSIVE_POWER_NITRO,
        BOMB_NITRO,
        BOMB_POWER,
        BOMB_NITRO_POWER,
        BOMB_NUCLEAR,
        BOMB_SNAKE,
        BOMB_SEEKER,
        BOMB_DETONATOR,
        BOMB_TIMER,
        MOLOTOV_NITRO,
        MOLOTOV_POWER,
        MOLOTOV_POWER_NITRO,
        GOLD_BONUS,
        DETONATOR,
        SHOTGUN,
        TRAP,

        /// <summary>
        /// NONE takes 255, the largest byte, so it stays clear of the counted ids.
        /// </summary>
        NONE = 255
    }
    /// <summary>
    /// Fuse types are numbered explicitly from 0 to 4.
    /// </summary>
    public enum FuseType : int
    {
        DEFAULT = 0,
        SHORT = 1,
        LONG = 2,
        TIMER = 3,
        DETONATOR = 4
    }
}
