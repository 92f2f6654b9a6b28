/// <summary>
/// Integer values keyed by PropertyType: set, increase, decrease and read each return a bool, and a
/// lookup can yield a nested property.
/// </summary>
public interface IProperty {

	bool TryGetProperty(PropertyType property_type, out IProperty property);

	void Reset();

	bool SetValue(PropertyType property_type, int value);

	bool IncreaseValue(PropertyType property_type, int amount);

	bool DecreaseValue(PropertyType property_type, int amount);

	bool GetValue(PropertyType property_type, out int value);
}
