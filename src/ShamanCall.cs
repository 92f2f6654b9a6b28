/*
 * An equipable resurrection item that works once. Using it resets the adventure data but keeps the
 * chicken count, and after that it can no longer be equipped.
 */
using Utility.Audio;

using UnityEngine;

public class ShamanCall : EquipableItem, IResurrectionItem
{
    /// <summary>
    /// This flag is static, so it is shared by every instance.
    /// </summary>
    public static bool itWasActivated = false;

    public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int currently_equiped_amount)
    {
        if (itWasActivated)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void RessurectPlayer(PlayerData player_data)
    {
        if (!itWasActivated)
        {
            itWasActivated = true;

            // The count is saved before Reset and written back after it, so chickens survive the
            // reset.
            int chickens = AdventureData.Instance.Chickens.Value;

            AudioManager.Instance.Play(AudioTrigger.ITEM_SHAMAN_CALL);
            AdventureData.Instance.Reset();

            AdventureData.Instance.Chickens.Value = chickens;
        }
    }
}
