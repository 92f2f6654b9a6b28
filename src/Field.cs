/*
 * Pairs an icon Image with a Text as one UI field, and also runs in the editor. Awake finds either
 * missing reference among its children. The Icon and Text properties ignore writes and return null
 * while their reference is absent.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Field : MonoBehaviour
{
    public Image iconContainer = null;
    public Text textField = null;

    public Sprite Icon
    {
        get { return (iconContainer != null) ? iconContainer.sprite : null; }
        set { if (iconContainer != null) { iconContainer.sprite = value; } }
    }

    public string Text
    {
        get { return (textField != null) ? textField.text : null; }
        set { if (textField != null) { textField.text = value; } }
    }

    private void Awake()
    {
        if (iconContainer == null) { iconContainer = GetComponentInChildren<Image>(); }
        if (textField == null) { textField = GetComponentInChildren<Text>(); }
    }

    public void Set(Sprite icon, string text)
    {
        this.Icon = icon;
        this.Text = text;
    }
}
