/*
 * Drives one shop entry. Activate fills in the player, item and price and shows the entry.
 * SetUIInfo then decides whether the item can be bought, and either greys the entry out or binds
 * the interact button. An accepted press hands the entry to the stored callback. A press made
 * while the game is paused is held back instead: the entry registers itself as pausable and
 * re-arms its button one frame after unpause. Deactivate unbinds the button and destroys the
 * entry's game object, so an entry is used for one activation only.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility;
using Utility.Serialization;

public class BuyItem : MonoBehaviour, IPausable
{
    public Player Player { get; private set; }
    public Item Item { get; private set; }
    public int Price { get; private set; }

    public Text itemDescription = null;
    public Text itemName = null;
    public Text itemPrice = null;
    public Text buyText = null;
    public Image itemIcon = null;

    public Color canBuyColor;
    public Color canNotBuyColor;
    public Color canNotBuyGreyColor;

    public InControlButton button = null;

    /// <summary>
    /// Receives this entry when a press is accepted. Set by Activate and cleared by Deactivate.
    /// </summary>
    private UnityAction<BuyItem> callback;

    private bool forceInactive = false;

    /// <summary>
    /// Recomputes forceInactive each frame only for health-restore items. The colours and the
    /// button change only when SetUIInfo runs.
    /// </summary>
    private void Update()
    {
        if (this.Item == null)
        {
            return;
        }

        this.forceInactive = false;

        switch (this.Item.Type)
        {
            case ItemType.HEALTH_RESTORE :
                this.forceInactive = this.Player.Data.HealthProperties.HasFullHealth;
                break;
        }
        

    }

    public void Activate(Player player, Item item, int price, Vector3 position, UnityAction<BuyItem> callback)
    {
        this.Player = player;
        this.Item = item;
        this.Price = price;

        this.itemIcon.sprite = item.icon;

        this.callback = callback;
        gameObject.SetActive(true);

        item.Name.ApplyToText(this.itemName);
        item.Description.ApplyToText(this.itemDescription);

        // A price of 0 shows the localized FREE term instead of "$ 0". Any other price is shown as
        // "$ " followed by the number.
        if (price ==  0)
        {
            this.itemPrice.text = new Utility.Localization.I2LocalizationTerm("FREE").Localize(); 
        }
        else
        {
            this.itemPrice.text = "$ " + price.ToString();
        }

        this.SetUIInfo();
    }

    public void Deactivate()
    {
        this.button.Disable();
        Player = null;
        Item = null;
        Price = 0;
        callback = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Not Optimal. Should be set on call.
    /// </summary>
    public void SetUIInfo()
    {
        // Both health item types become unbuyable while the player is at full health. Every other
        // type starts out buyable here.
        switch (this.Item.Type)
        {
            case ItemType.HEALTH_RESTORE:
            case ItemType.HEALTH_REFILL:
                this.forceInactive = this.Player.Data.HealthProperties.HasFullHealth;
                break;

            default:
                forceInactive = false;
                break;

        }

        // Ability and passive items become unbuyable once AdventureData already holds that item
        // type. These checks run after the switch and override its result.
        if (this.Item.itemClass == ItemClass.Ability)
        {
            forceInactive = AdventureData.Instance.ItHoldsItem(this.Item.itemType);
        }

        if (this.Item.itemClass == ItemClass.Passive)
        {
            forceInactive = AdventureData.Instance.ItHoldsItem(this.Item.itemType);
        }
        

        // Either condition greys out the entry: name and price take canNotBuyColor, and the buy
        // label takes the grey variant.
        if (this.forceInactive || AdventureData.Instance.Gold < Price)
        {
            this.itemName.color = this.canNotBuyColor;
            this.itemPrice.color = this.canNotBuyColor;
            this.buyText.color = this.canNotBuyGreyColor;

            // Enable and Disable are guarded by the button's active state, so repeated SetUIInfo
            // calls don't rebind the interact action.
            if (button.isActiveAndEnabled)
            {
                this.button.Disable();
            }
        }
        else
        {
            this.itemName.color = this.canBuyColor;
            this.itemPrice.color = this.canBuyColor;
            this.buyText.color = this.canBuyColor;

            if (!button.isActiveAndEnabled)
            {
                this.button.Enable(InControlDeviceManager.DefaultActionSet.Interact, null, this.OnBuy);
            }
        }
    }

    private void OnBuy(InControlButton sender)
    {
        // While paused, the press does not reach the callback. The entry waits for OnUnpause to
        // re-enable the button instead.
        if (PauseManager.IsPaused)
        {
            PauseManager.RegisterPausable(this);
        }
        else if (callback != null)
        {
            callback(this);
        }
    }

    #region IPausable implementation
    public void OnPause() { }
    public void OnUnpause()
    {
        // Stopping an earlier routine keeps only one pending re-enable, even if unpause fires
        // twice.
        if (unpauseRoutine != null)
        {
            StopCoroutine(unpauseRoutine);
        }

        unpauseRoutine = StartCoroutine(UnpauseRoutine());
    }

    private Coroutine unpauseRoutine;
    // Prevent accidental activation of menu button after exiting pause menu
    private IEnumerator UnpauseRoutine()
    {
        yield return null;
        PauseManager.UnregisterPausable(this);
        button.Enable(InControlDeviceManager.DefaultActionSet.Interact, null, OnBuy);
        unpauseRoutine = null;
    }
    #endregion
}
