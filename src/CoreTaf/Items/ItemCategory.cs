/*
 * Groups items into byte categories: Bronze to Gold tiers, upgrades, crate drops, and equipable
 * kinds from 64 up.
 */
namespace CoreTaf.Items
{
    public enum ItemCategory : byte
    {
        None = 0,

        Bronze = 1,
        Silver = 2,
        Gold = 3,

        Upgrade = 8,

        CrateDrop = 9,

        Equipable = 64,
        EquipableBomb = 65,
        EquipableSpecial = 66,
        EquipableAbility = 67,
    }
}
