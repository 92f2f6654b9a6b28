using Utility.Audio;

/// <summary>
/// The default loadout's keepsake: it brings its player back once per run with full health.
/// </summary>
public class Memento : EquipableItem, IResurrectionItem
{
    /// <summary>
    /// Static, so once used it refuses every later equip and resurrection until the next run
    /// clears it.
    /// </summary>
    public static bool itWasActivated = false;

    public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int currently_equiped_amount)
    {
        return !itWasActivated;
    }

    public void RessurectPlayer(PlayerData player_data)
    {
        if (!itWasActivated)
        {
            itWasActivated = true;

            AudioManager.Instance.Play(AudioTrigger.ITEM_MEMENTO);
            player_data.HealthProperties.Health.Value = player_data.HealthProperties.HealthMaximum.Value;
        }
    }
}
