/*
 * Exposes property and item change events, with methods that report a property's old and new
 * values or an item's amount.
 */
namespace CoreTaf
{
    public interface IPropertyEventDispatcher
    {
        PropertyChangedEvent PropertyChanged { get; }
        ItemChangedEvent ItemChanged { get; }

        void OnPropertyChanged(PropertyType property_type, int original_value, int current_value);

        void OnItemChanged(Item item, int amount);

        void OnItemChanged(ItemClass item_class, Item item, int amount);
    }
}
