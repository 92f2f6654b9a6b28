/*
 * Displays a capped property as a row of point markers, plus an icon that animates while the value
 * is above zero. Initialize reads the value and maximum from adventure or player data, and Add and
 * Remove clamp the value to the range 0 to max. All three only raise the update flag, and
 * LateUpdate redraws once per frame, so several changes in one frame cause a single redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILoadoutStatCapped : UILoadoutStat
{
    public Color enabledIconColor;
    public Color disabledIconColor;

    public List<Text> statPoints;
    int value;
    int max_value;

    public Image icon;
    SimpleAnimatorController iconAnimator;

    bool update;

    void LateUpdate()
    {
        if (update)
        {
            for (int i = 0; i < statPoints.Count; i++)
            {
                // Shows as many markers as the value. Value 3 with 5 markers shows markers 0 to 2
                // and hides 3 and 4.
                if (i < value)
                {
                    statPoints[i].gameObject.SetActive(true);
                }
                else
                {
                    statPoints[i].gameObject.SetActive(false);

                }
            }

            if (value > 0)
            {
                iconAnimator.Play("IconAnimated", 0, float.NegativeInfinity);
                icon.color = enabledIconColor;
            }
            else
            {
                iconAnimator.Play("IconIdle", 0, float.NegativeInfinity);
                icon.color = disabledIconColor;
            }
            update = false;
        }
    }

    public override void Initialize(PlayerData player_data)
    {
        if(iconAnimator == null)
        {
            iconAnimator = icon.GetComponent<SimpleAnimatorController>();
        }

        IProperty property;
        bool property_found;
        if (itIsAdventureProperty)
        {
            property_found = AdventureData.Instance.TryGetProperty(propertyType, out property);
        }
        else
        {
            property_found = player_data.TryGetProperty(propertyType, out property);
        }

        // A missing property keeps the previous value and maximum. A property that is not a
        // CappedProperty returns early without flagging a redraw.
        if (property_found)
        {
            var cproperty = property as CappedProperty;
            if (cproperty == null)
            {
                return;
            }
            value = cproperty.Value;
            max_value = cproperty.Maximum;
        }

        UpdateValueFieldAndIcon();
    }

    public override bool Add(PropertyType property_type, int value)
    {
        if (propertyType == property_type)
        {
            // With max 5 and value 4, adding 3 gives 5.
            this.value = Mathf.Min(max_value, this.value + value);
            UpdateValueFieldAndIcon();
            return true;
        }

        return false;
    }

    public override bool Remove(PropertyType property_type, int value)
    {
        if (propertyType == property_type)
        {
            this.value = Mathf.Max(0, this.value - value);
            UpdateValueFieldAndIcon();
            return true;
        }

        return false;
    }

    void UpdateValueFieldAndIcon()
    {
        update = true;
    }
}
