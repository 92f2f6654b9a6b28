/*
 * A potion effect that applies every modifier in its table and succeeds if any one of them
 * applied.
 */
using UnityEngine;

public class PotionEffectPropertyModifier : PotionEffectBase
{
    public PropertyModifier[] propertyModifierTable;

    private void OnValidate()
    {
        // A null table is left alone during editor validation.
        if (propertyModifierTable == null)
        {
            return;
        }

        foreach (PropertyModifier modifier in propertyModifierTable)
        {
            modifier.OnValidate();
        }
    }

    public override bool Use(Player player)
    {
        bool success = false;

        if (player.Data == null)
        {
            return success;
        }

        foreach (PropertyModifier modifier in propertyModifierTable)
        {
            // Apply is evaluated first, so all modifiers run even after one has succeeded.
            if (modifier.Apply(player.Data) == true && success == false)
            {
                success = true;
            }
        }

        return success;
    }
}
