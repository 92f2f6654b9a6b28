/*
 * Key-locked chest with the same flow as the gold chest but its own opening sound. Opening spends
 * one key, and the popup button is enabled only while keys remain.
 */
using Utility.Audio;
using UnityEngine;

public class PinataChestIndestructible : IndestructibleItemContainer 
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
        // Checked again on confirm, so opening never spends a missing key.
        if (AdventureData.Instance.Keys <= 0)
        {
            return;
        }
        base.Open();
        
        AdventureData.Instance.DecreaseValue(PropertyType.KEYS, 1);
        
        AudioManager.Instance.Play(AudioTrigger.CHEST_PINATA_OPEN);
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
