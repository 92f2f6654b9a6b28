/*
 * Caches this object's RectTransform in Awake for access through the RectTransform property.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class UIComponent : UIBehaviour
{
    public RectTransform RectTransform { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        RectTransform = transform as RectTransform;
    }

}
