/*
 * One loadout slot that shows the icon of its equipped LoadoutAchievement, with a looping shine
 * effect while filled. A slot is either open, filled by EquipAchievement and emptied by
 * UnequipAchievement, or locked by Disable. A locked slot shows either the remaining unlock count
 * or a faded question mark. InitializeComponents runs from both Awake and Disable, and its flag
 * limits it to one run, because the page may call Disable from its own Awake before this slot's
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadoutSlot : MonoBehaviour
{
    public Image icon;

    public Color disabledColor;
    public GameObject unlockText;

    public GameObject shinyEffect;
    SimpleAnimatorController shinyAnimator;

    public Text unlockDescriptionText;
    public Text unlockValueText;
    public Text questionMarkText;

    public LoadoutAchievement Achievement { get; private set; }
    bool componentsHaveBeenInitialized;

    void Awake()
    {
        InitializeComponents();
    }

    public void Disable(int value, bool fade_slot)
    {
        InitializeComponents();

        if (!fade_slot)
        {
            questionMarkText.gameObject.SetActive(false);
            unlockText.SetActive(true);
            unlockValueText.text = value.ToString();
            // Disables only this component; the GameObject stays visible with its unlock text.
            enabled = false;
        }
        else
        {
            questionMarkText.gameObject.SetActive(true);
            questionMarkText.color = disabledColor;
            unlockDescriptionText.color = disabledColor;
            unlockValueText.color = disabledColor;
            unlockText.SetActive(false);
            GetComponent<Image>().color = disabledColor;
        }
    }

    public bool EquipAchievement(LoadoutAchievement achievement)
    {
        return EquipAchievement(achievement, false);
    }

    /// <summary>
    /// Empties the slot only when it holds exactly this achievement, and reports whether it did.
    /// </summary>
    public bool UnequipAchievement(LoadoutAchievement achievement)
    {
        if (Achievement == achievement)
        {
            icon.enabled = false;
            Achievement = null;

            if (shinyEffect != null)
            {
                shinyAnimator.Play("Icons_Shiny_Idle", 0, float.NegativeInfinity);
                shinyEffect.SetActive(false);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Forced equips let both slots overwrite their contents, including moving null into a slot
    /// when the other one was empty.
    /// </summary>
    public void Swap(UILoadoutSlot other)
    {
        var achievement = other.Achievement;

        other.EquipAchievement(Achievement, true);
        EquipAchievement(achievement, true);
    }

    bool EquipAchievement(LoadoutAchievement achievement, bool it_is_forced)
    {
        if (it_is_forced || Achievement == null)
        {
            // A null achievement hides the icon and leaves the slot empty.
            icon.enabled = (achievement != null);
            if (icon.enabled)
            {
                icon.sprite = achievement.Icon;
                if (shinyEffect != null)
                {
                    shinyEffect.SetActive(true);
                    shinyAnimator.Play("Icons_Shiny_Effect_Looping", 0, float.NegativeInfinity);
                }
            }

            Achievement = achievement;
            return true;
        }
        return false;
    }

    void InitializeComponents()
    {
        if (componentsHaveBeenInitialized) { return; }
        if (unlockText != null) { unlockText.SetActive(false); }
        if (questionMarkText != null) { questionMarkText.gameObject.SetActive(false); }
        if (shinyEffect != null)
        {
            if (shinyAnimator == null)
            {
                shinyAnimator = shinyEffect.GetComponent<SimpleAnimatorController>();
            }
            shinyAnimator.Play("Icons_Shiny_Idle", 0, float.NegativeInfinity);
            shinyEffect.SetActive(false);
        }

        componentsHaveBeenInitialized = true;
    }
}
