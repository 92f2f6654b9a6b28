/*
 * One focusable inventory cell on the loadout page, bound to a single LoadoutAchievement.
 * Initialize must run before anything else, because it stores the owning page, the achievement and
 * the animator that every other method uses. Gaining focus shows the item on the page and swaps
 * the frame sprite and scale. Submitting asks the page to equip the achievement, and a refusal or
 * a locked achievement flashes an error sprite. Update polls the achievement so that a locked cell
 * becomes usable as soon as it is achieved.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class UILoadoutInventorySlot : Selectable, ISelectHandler, IDeselectHandler, ISubmitHandler
{
    public Image slot;
    public Image icon;
    public Image blocked;
    public Sprite overSprite;
    public Sprite selectedSprite;
    public Sprite overSelectedSprite;
    public Sprite errorSprite;
    public Sprite idleSprite;
    public Color disabledColor;

    UILoadoutPage loadout;
    LoadoutAchievement achievement;
    public LoadoutAchievement Achievement { get { return achievement; } }

    /// <summary>
    /// True while this achievement is equipped in a loadout slot; UI focus is tracked separately by
    /// the page's selectedSlot.
    /// </summary>
    public bool selected { get; private set; }
    SimpleAnimatorController slot_animator;
    /// <summary>
    /// Caches whether the achievement is achieved, so Update refreshes the assets only once, when
    /// it changes from locked to unlocked.
    /// </summary>
    bool selectable;

    string idleAnim = "LoadoutInventoryIdle";
    string selectedAnim = "LoadoutInventorySelected";

    void Update()
    {
        if (!selectable && achievement.ItIsAchieved)
        {
            selectable = true;
            UpdateSlotAssets();
        }
    }

    public void Initialize(UILoadoutPage loadout, LoadoutAchievement achievement, bool selected)
    {
        this.loadout = loadout;
        this.achievement = achievement;
        this.selected = selected;
        slot_animator = GetComponent<SimpleAnimatorController>();
        // Turns off Selectable's built-in transition because the handlers below swap sprites and
        // scale by hand.
        transition = Transition.None;

        selectable = achievement.ItIsAchieved;
        icon.sprite = achievement.Icon;
        UpdateSlotAssets();
    }

    void UpdateSlotAssets()
    {
        // Equipped takes priority over focused; every other case hides the frame, and OnSelect or
        // Error enable it again.
        if (selectable && selected)
        {
            slot.sprite = selectedSprite;
            slot_animator.Play(idleAnim, 0, float.NegativeInfinity);
        }
        else if (selectable && loadout.selectedSlot == this)
        {
            slot.sprite = overSprite;
            slot_animator.Play(selectedAnim, 0, float.NegativeInfinity);
        }
        else
        {
            slot.enabled = false;
        }

        if (achievement.ItIsAchieved)
        {
            icon.color = Color.white;
        }
        else
        {
            icon.color = disabledColor;
        }
    }

    public void ToggleSlot()
    {
        selected = !selected;
        UpdateSlotAssets();
    }

    public void ToggleInventoryNavigation(bool is_currently_on)
    {
        var navigation = new Navigation();
        if (is_currently_on)
        {
            navigation.mode = Navigation.Mode.Horizontal;
        }
        else
        {
            navigation.mode = Navigation.Mode.None;
        }

        this.navigation = navigation;
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (selectable)
        {
            // Equip is only tried when the cell is not already equipped. The page returns false
            // when every active slot is full, and both refusals fall through to the error flash.
            if (!selected && loadout.Equip(achievement))
            {
                ToggleSlot();
                loadout.TrySelectContinueButton();
            }
            else
            {
                StartCoroutine(Error());
                return;
            }
        }
        else
        {
            StartCoroutine(Error());
            return;
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        if (selected)
        {
            slot.sprite = overSelectedSprite;
        }
        else
        {
            slot.sprite = overSprite;
        }

        slot.enabled = true;
        // The focused cell is drawn at 125% size; OnDeselect restores it to scale 1.
        slot.rectTransform.localScale = new Vector3(1.25f, 1.25f, 1f);

        if (loadout.Select(achievement, this))
        {
            slot_animator.Play(selectedAnim, 0, float.NegativeInfinity);
        }
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        // Stops any pending Error coroutine, so its delayed sprite reset cannot overwrite the
        // sprite chosen below after focus has left.
        StopAllCoroutines();
        slot_animator.Play(idleAnim, 0, float.NegativeInfinity);

        if (selected)
        {
            slot.sprite = selectedSprite;
        }
        else
        {
            slot.sprite = idleSprite;
        }

        slot.rectTransform.localScale = Vector3.one;
    }

    public void ToggleBlocked(bool is_blocked)
    {
        // Equipped and locked cells ignore blocking, so they neither get the overlay nor have
        // their navigation changed here.
        if (selected) { return; }
        if (!selectable) { return; }

        blocked.enabled = is_blocked;
        ToggleInventoryNavigation(!is_blocked);
    }

    public void UnlockAchievementByCheat()
    {
        Achievement.UnlockAchievementByCheat();
        selectable = Achievement.ItIsAchieved;
        UpdateSlotAssets();
    }

    IEnumerator Error()
    {
        slot.sprite = errorSprite;
        slot.enabled = true;

        // Unlike the loading dots, this uses scaled time, so the flash lasts longer at a lower
        // time scale.
        yield return new WaitForSeconds(0.16f);

        if (selected)
        {
            slot.sprite = overSelectedSprite;
        }
        else
        {
            slot.sprite = overSprite;
        }
    }
}
