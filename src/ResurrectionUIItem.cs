/*
 * One selectable entry in the resurrection list. Initialize binds it to an item, creates fresh
 * select and submit events and plays the entry animation; the first entry then takes focus. The
 * EventSystem's select, deselect and submit calls switch the highlight and the animation. Select
 * and submit also pass the entry to listeners of onSelect or onSubmit.
 */
using InControl;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class ResurrectionUIItem : Selectable, ISubmitHandler
{
    public Image selectionImage;

    public Image itemImage;
		
    public Sprite selectedSprite;

    public Sprite submitSprite;

    private SimpleAnimatorController itemAnimator;

    public IResurrectionItem ResurrectionItem
    {
        get;
        private set;
    }

    /// <summary>
    /// The same object as ResurrectionItem, cast to Item, used for its icon, name and description.
    /// </summary>
    public Item Item
    {
        get;
        private set;
    }

    public ResurrectionItemEvent onSelect;
    public ResurrectionItemEvent onSubmit;


    #region MonoBehaviour

    public void Initialize(IResurrectionItem resurrection_item, bool first_selected)
    {
        this.ResurrectionItem = resurrection_item;
        // resurrection_item has to be an Item: otherwise the cast gives null and reading its icon
        // fails.
        this.Item = resurrection_item as Item;
        this.itemImage.sprite = this.Item.icon;
        this.selectionImage.enabled = false;
    
        // New events replace any set in the inspector, so listeners must be added after this call.
        this.onSelect = new ResurrectionItemEvent();
        this.onSubmit = new ResurrectionItemEvent();

        this.itemAnimator = this.GetComponent<SimpleAnimatorController>();
        StartCoroutine(SetFirstSelect(first_selected));
    }

    #endregion


    #region ISelectHandler

    public override void OnSelect(BaseEventData eventData)
    {
        this.itemAnimator.Play("resurrection_item_select");
        this.selectionImage.sprite = this.selectedSprite;
        this.selectionImage.enabled = true;

        this.onSelect.Invoke(this);
    }

    #endregion


    #region IDeselectHandler

    public override void OnDeselect(BaseEventData eventData)
    {
        this.itemAnimator.Play("resurrection_item_idle");
        this.selectionImage.enabled = false;
    }

    #endregion


    #region ISubmitHandler

    public void OnSubmit(BaseEventData eventData)
    {
        this.itemAnimator.Play("resurrection_item_submit");
        this.selectionImage.enabled = false;
        this.onSubmit.Invoke(this);
    }

    #endregion

    // ---------------------------------------------------------------------------------------
    private IEnumerator SetFirstSelect(bool first_selected)
    {
        this.itemAnimator.Play("resurrection_item_in");

        if (first_selected)
        {            
            yield return new WaitForSeconds(this.itemAnimator.CurrentAnimationClip.length);
            
            // SetSelectedGameObject is refused while the EventSystem is already changing
            // selection, so this waits until that finishes.
            while (EventSystem.current.alreadySelecting)
            {
                yield return null;
            }

            // This makes the EventSystem call OnSelect, which raises onSelect so the screen shows
            // the item's text.
            EventSystem.current.SetSelectedGameObject(this.gameObject);
        }
    }

    // ---------------------------------------------------------------------------------------

    [Serializable]
    public class ResurrectionItemEvent : UnityEvent<ResurrectionUIItem> { }
}
