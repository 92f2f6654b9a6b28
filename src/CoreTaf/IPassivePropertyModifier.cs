/*
 * Lets a passive effect adjust a property change through the ref amount when a value is increased,
 * decreased or set.
 */
namespace CoreTaf
{
    public interface IPassivePropertyModifier
    {
        bool IncreaseValue(PlayerData player_data, PropertyType property_type, ref int amount);
        bool DecreaseValue(PlayerData player_data, PropertyType property_type, ref int amount);
        bool SetValue(PlayerData player_data, PropertyType property_type, ref int amount);
    }
}
