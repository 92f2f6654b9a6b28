using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base Scrollable Item. Horizontal sub-classes will need to inherit from this class to make scrollable lists.
/// </summary>
public class UIScrollableItem : MonoBehaviour, ISelectHandler
{
    public ScrollRect scrollRect;

    [HideInInspector]
    public int index = 0;

    [HideInInspector]
    public int totalItems = 0;

    /// <summary>
    /// Scroll code for horizontal lists
    /// </summary>
    public virtual void OnSelect(BaseEventData event_data)
    {
    }
}

/// <summary>
/// Scrollable item for vertical layouts.
/// </summary>
public class UIScrollableVerticalLayoutItem : UIScrollableItem
{
    public override void OnSelect(BaseEventData event_data)
    {
        // Maps the item's position to the scrollbar, where 1 is the top. With 4 items, index 1
        // gives 0.75. totalItems must be above zero.
        scrollRect.verticalScrollbar.value = 1.0f - 1.0f / totalItems * index;
    }
}

/// <summary>
/// Scrollable item for grid layouts.
/// </summary>
public class UIScrollableGridLayoutItem : UIScrollableItem
{
    public override void OnSelect(BaseEventData event_data)
    {
        // We don't support horizontal scrolling
        float value = 1.0f - (index - 1) / (float) totalItems / 4.0f;
        scrollRect.verticalScrollbar.value = value;
    }
}
