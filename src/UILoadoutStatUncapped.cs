/*
 * Displays an uncapped property as a number. The number and icon blink while the value is above
 * the baseline read at Initialize, which highlights gains from equipped or previewed items.
 * Changes only set a flag, which LateUpdate consumes to redraw once per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadoutStatUncapped : UILoadoutStat
{
    int value;
    int initialValue;
    public Color enabledIconColor;
    public Color disabledIconColor;
    public Image icon;
    SimpleAnimatorController iconAnimator;
    SimpleAnimatorController valueAnimator;

    bool update;

    void LateUpdate()
    {
        if (update)
        {
            valueField.text = value.ToString();
            if (value > initialValue)
            {
                valueAnimator.Play("UnCappedStatTextBlinking", 0, float.NegativeInfinity);
                iconAnimator.Play("UnCappedStatIconBlinking", 0, float.NegativeInfinity);
                icon.color = enabledIconColor;
            }
            else
            {
                valueAnimator.Play("UnCappedStatTextIdle", 0, float.NegativeInfinity);
                iconAnimator.Play("UnCappedStatIconIdle", 0, float.NegativeInfinity);
                icon.color = disabledIconColor;
            }
            update = false;
        }
    }

    public override void Initialize(PlayerData player_data)
    {
        iconAnimator = icon.GetComponent<SimpleAnimatorController>();
        valueAnimator = valueField.GetComponent<SimpleAnimatorController>();

        if (itIsAdventureProperty)
        {
            AdventureData.Instance.GetValue(propertyType, out value);
        }
        else
        {
            player_data.GetValue(propertyType, out value);
        }

        // The page calls Initialize before every recomputation, so the baseline is always the base
        // value without any items.
        initialValue = value;
        UpdateValueField();
    }

    public override bool Add(PropertyType property_type, int value)
    {
        if (propertyType == property_type)
        {
            // Add has no upper limit, while Remove clamps at zero.
            this.value += value;
            UpdateValueField();
            return true;
        }

        return false;
    }

    public override bool Remove(PropertyType property_type, int value)
    {
        if (propertyType == property_type)
        {
            this.value = Mathf.Max(0, this.value - value);
            UpdateValueField();
            return true;
        }

        return false;
    }

    void UpdateValueField()
    {
        update = true;
    }
}
