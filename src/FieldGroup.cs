using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is a layout component that contains a header that can be used to group components by whatever means.
/// WARN: Always use UIComponentFactory. Adding components is not fully completed yet.
/// </summary>
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(VerticalLayoutGroup))]
public class FieldGroup : MonoBehaviour
{
    private UIComponentFactory uiComponentFactory;

    private Text header;

    public string Header
    {
        get { return header.text; }
        set { header.text = value; }
    }

    /// <summary>
    /// Subclasses must call this first; AddComponent relies on the factory and header it sets.
    /// </summary>
    protected virtual void Awake()
    {
        uiComponentFactory = UIComponentFactory.Instance;

        RectTransform container = transform as RectTransform;

        uiComponentFactory.Stretch(container, UIComponentStretch.HorizontalAndVertical);

        VerticalLayoutGroup vlg = GetComponent<VerticalLayoutGroup>();

        vlg.childForceExpandWidth = true;
        vlg.childForceExpandHeight = false;

        // Created first so the header stays the top child of the vertical layout.
        header = uiComponentFactory.InstantiateText("Field group", container, TextAnchor.LowerLeft);
        header.fontSize = 16;
        header.fontStyle = FontStyle.Bold;
    }

    public GameObject AddComponent(UIComponentType component_type)
    {
        GameObject component = uiComponentFactory.Instantiate(component_type);

        // worldPositionStays false lets the layout place the child in local space.
        component.transform.SetParent(transform, false);

        UIHelper.AddVerticalLayoutElement(component);

        return component;
    }
}
