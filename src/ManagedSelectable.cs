using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An editor object that a click adds to SelectionManager's selection, and a second click takes
/// out again. It leaves the selection when it is destroyed.
/// </summary>
public class ManagedSelectable : MonoBehaviour, IPointerDownHandler
{
    public bool IsSelected
    {
        get { return SelectionManager.Instance.Selection.Contains(this); }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void OnDestroy()
    {
        SelectionManager.Instance.Deselect(this);
    }

    public void OnPointerDown(PointerEventData event_data)
    {
        if (IsSelected)
        {
            SelectionManager.Instance.Deselect(this);
        }
        else
        {
            SelectionManager.Instance.Select(this);
        }
    }
}
