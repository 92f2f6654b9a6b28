/*
 * Equips an item for a player, handing back any item it replaced; also checks item types and
 * resets.
 */
namespace CoreTaf.Items
{
    public interface IItemProperty
    {
        bool Equip(PlayerData player_data, EquipableItem item, int amount, out EquipableItem previously_equiped_item);
        bool ItHoldsItem(ItemType item_type);
        void Reset();
    }
}
