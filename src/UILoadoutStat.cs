/*
 * Base for the loadout stat widgets. The page adds each modifier to the first widget whose Add
 * returns true for that property type.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UILoadoutStat : MonoBehaviour
{
    public PropertyType propertyType;
    public bool itIsAdventureProperty;

    public Text valueField;

    public abstract void Initialize(PlayerData player_data);
    public abstract bool Add(PropertyType property_type, int value);
    public abstract bool Remove(PropertyType property_type, int value);
}
