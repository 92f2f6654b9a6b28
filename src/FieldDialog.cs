using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// This class is a window that asks for a few labelled values. Each field is read back by its
/// label once the confirm button is clicked.
/// </summary>
[RequireComponent(typeof(UIWindow))]
public class FieldDialog : MonoBehaviour
{
    private RectTransform fieldContainer;

    private Button confirm;

    private Dictionary<string, UIField> fieldTable;

    private List<UnityAction<FieldDialog>> listenerTable;

    /// <summary>
    /// Sets the window title and makes the confirm button in the lower right corner. Fields added
    /// later are stacked from the top of the window's content.
    /// </summary>
    public void Initialize(string title, string confirm_text)
    {
        UIWindow window = GetComponent<UIWindow>();
        window.title.text = title;

        fieldTable = new Dictionary<string, UIField>();

        GameObject field_group = new GameObject("Fields");
        VerticalLayoutGroup layout_group = field_group.AddComponent<VerticalLayoutGroup>();
        layout_group.childForceExpandHeight = false;
        fieldContainer = field_group.GetComponent<RectTransform>();
        fieldContainer.SetParent(window.contentContainer, false);
        UIComponentFactory.Instance.Stretch(fieldContainer, UIComponentStretch.HorizontalAndVertical);

        confirm = UIComponentFactory.Instance.InstantiateButton(confirm_text, window.contentContainer);
        confirm.onClick.AddListener(OnConfirm);

        UIHelper.Align(confirm.transform as RectTransform, TextAnchor.LowerRight, new Vector2(-10.0f, 10.0f));
    }

    /// <summary>
    /// The label is also the key for GetFieldValue, so labels must be unique in one dialog.
    /// </summary>
    public void AddField<T>(string label)
    {
        UIField field = UIComponentFactory.Instance.InstantiateField(label, typeof(T));
        field.transform.SetParent(fieldContainer, false);
        fieldTable.Add(label, field);
    }

    public T GetFieldValue<T>(string label)
    {
        return fieldTable[label].GetValue<T>();
    }

    /// <summary>
    /// Listeners are called in the order added when the dialog is confirmed, not when it is
    /// closed.
    /// </summary>
    public void AddListener(UnityAction<FieldDialog> listener)
    {
        if (listenerTable == null)
        {
            listenerTable = new List<UnityAction<FieldDialog>>();
        }
        listenerTable.Add(listener);
    }

    /// <summary>
    /// The fields are read by the listeners before the window is destroyed.
    /// </summary>
    private void OnConfirm()
    {
        if (listenerTable != null)
        {
            foreach (UnityAction<FieldDialog> listener in listenerTable)
            {
                listener(this);
            }
        }

        Destroy(gameObject);
    }
}
