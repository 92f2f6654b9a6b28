/*
 * A key-locked chest. Its popup button is enabled while the adventure holds at least one key.
 * Opening spends exactly one key and plays the chest sound after the base class has spawned the
 * items.
 */
using Utility.Audio;
using UnityEngine;

public class GoldChestIndestructible : IndestructibleItemContainer
{
    protected override void CheckPopupConditions()
    {
        if (AdventureData.Instance.Keys > 0)
        {
            DisplayPopUp(true);
        }
        else
        {
            DisplayPopUp(false);
        }
    }
    
    protected override void Open()
    {
        // The confirm path checks again, so zero keys never reach DecreaseValue.
        if (AdventureData.Instance.Keys <= 0)
        {
            return;
        }
        base.Open();
        
        AdventureData.Instance.DecreaseValue(PropertyType.KEYS, 1);
        
        AudioManager.Instance.Play(AudioTrigger.CHEST_OPEN);
    }
    
    protected override void SpawnItems()
    {
        base.SpawnItems();
    }    
    protected override void DisplayPopUp(bool can_open)
    {
        if (can_open)
        {
            base.DisplayPopUp(can_open, openTerm.Localize());
            return;
        }
        
        base.DisplayPopUp(can_open, conditionTerm.Localize());
    }
}
