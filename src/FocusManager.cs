using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Decides which dialog page the EventSystem's selection belongs to. Pages that want focus ask
/// for it; the one with the highest Priority holds it (a confirm page over the page that opened
/// it), and among equals the one that holds it keeps it. When the holder lets go, the next page
/// that wants focus gets it. The holder is told OnFocus and its SelectedGameObject is selected;
/// the one that loses it is told OnFocusLost.
/// </summary>
public class FocusManager
{
    private static FocusManager instance;

    private readonly List<IFocusTarget> requestTable = new List<IFocusTarget>();

    /// <summary>
    /// The page that holds the focus, or null.
    /// </summary>
    private IFocusTarget focused;

    private FocusManager()
    {
    }

    public static FocusManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FocusManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Asked again every frame while a page wants focus; a request from the holder changes
    /// nothing.
    /// </summary>
    public void RequestFocus(IFocusTarget target)
    {
        RemoveDestroyed();
        if (!this.requestTable.Contains(target))
        {
            this.requestTable.Add(target);
        }

        if (this.focused == target)
        {
            return;
        }

        if (this.focused == null || this.focused.Priority < target.Priority)
        {
            SetFocus(target);
        }
    }

    /// <summary>
    /// The page no longer wants focus. If it held it, the next page that wants it takes it: the
    /// highest priority, the latest request among equals.
    /// </summary>
    public void ReleaseFocus(IFocusTarget target)
    {
        this.requestTable.Remove(target);
        RemoveDestroyed();
        if (this.focused != target)
        {
            return;
        }

        IFocusTarget next_target = null;
        foreach (IFocusTarget request in this.requestTable)
        {
            if (next_target == null || next_target.Priority <= request.Priority)
            {
                next_target = request;
            }
        }

        SetFocus(next_target);
    }

    /// <summary>
    /// The selection left the holder's page: its own selection is selected again. A page without
    /// focus changes nothing.
    /// </summary>
    public void RegainFocus(IFocusTarget target)
    {
        if (this.focused == target)
        {
            Select(target);
        }
    }

    private void SetFocus(IFocusTarget target)
    {
        IFocusTarget previous_target = this.focused;
        this.focused = target;
        if (previous_target != null && !IsDestroyed(previous_target))
        {
            previous_target.OnFocusLost();
        }

        if (target != null)
        {
            target.OnFocus();
            Select(target);
        }
    }

    private static void Select(IFocusTarget target)
    {
        EventSystem event_system = EventSystem.current;
        if (event_system != null && target.SelectedGameObject != null && event_system.currentSelectedGameObject != target.SelectedGameObject)
        {
            event_system.SetSelectedGameObject(target.SelectedGameObject);
        }
    }

    /// <summary>
    /// Pages destroyed with their scene no longer count.
    /// </summary>
    private void RemoveDestroyed()
    {
        this.requestTable.RemoveAll(IsDestroyed);
        if (this.focused != null && IsDestroyed(this.focused))
        {
            this.focused = null;
        }
    }

    private static bool IsDestroyed(IFocusTarget target)
    {
        return target is Object && (target as Object) == null;
    }
}
