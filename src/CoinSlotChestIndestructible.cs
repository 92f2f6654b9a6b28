/*
 * A chest paid for with gold instead of a key. Its price comes from the current tileset. The label
 * shows that price, or "XXX" once the chest is open. Opening works only when the adventure's gold
 * covers the price, and the price is then deducted.
 */
using Utility.Audio;
using UnityEngine;
using UnityEngine.UI;

public class CoinSlotChestIndestructible : IndestructibleItemContainer 
{
    private int requiredGold;

    //gui
    public Text coinsText;

    protected override void Start()
    {
        requiredGold = LevelManager.Instance.Tileset.CoinChestprice;
        // A chest already marked opened on its spawner shows the spent label from the start.
        if(spawner.itIsOpened){
            coinsText.text = "XXX";
        }
        else{
            coinsText.text = "$"+requiredGold.ToString();
        }
        base.Start();
        
    }
    
    protected override void CheckPopupConditions()
    {
        if (AdventureData.Instance.Gold >= requiredGold)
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
        // Open is the popup's confirm handler, so the price is checked again at confirm time. With
        // too little gold nothing happens and nothing is deducted.
        if (AdventureData.Instance.Gold < requiredGold)
        {
            return;
        }
        base.Open();
        coinsText.text = "XXX";
        AdventureData.Instance.DecreaseValue(PropertyType.GOLD, requiredGold);
        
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
        
        // The refusal text is the price followed by the localized condition term, so a price of 50
        // gives "50" plus that term.
        base.DisplayPopUp(can_open, requiredGold.ToString() + conditionTerm.Localize());
    }
}
