/*
 * Restores one point of health on pickup and shows a randomly chosen sprite from its list.
 */
using System.Collections.Generic;

using UnityEngine;
using Utility.Serialization;

public class HealthRestore : Item
{
    public List<Sprite> healthSprites;

    private void OnEnable()
    {
        // The icon is re-rolled whenever the asset is enabled. Unity's integer Random.Range
        // excludes the upper bound.
        icon = healthSprites[Random.Range(0, healthSprites.Count)];
    }

    public override bool Pickup(Player player, Pickup pickup)
    {
        PlayerData player_data = player.Data;

        if (player_data.IncreaseValue(PropertyType.HEALTH, 1))
        {
            // A null pickup is allowed, so the item can apply its effect without a world object to
            // dispose.
            if (pickup != null)
            {
                pickup.Dispose();
            }

            return true;
        }

        return false;
    }
}
