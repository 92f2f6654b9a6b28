/*
 * Implements a combo box: a text field plus a button that toggles a scrolling drop-down list built
 * entirely in code. Awake creates the hidden drop-down and its list, Start finds the child
 * InputField and Button, and Populate fills the list with one button per item, summing their
 * heights. Opening moves the drop-down under DropDownParent and places it directly below the box;
 * clicking an item closes it, writes the item text into the input field and raises
 * SelectionChanged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class UIComboBox : MonoBehaviour
{
    public delegate void OnSelectionChanged(string item_name);

    public event OnSelectionChanged SelectionChanged;

    Canvas canvas;
    RectTransform canvasTransfrom;
    RectTransform rectTransform;
    RectTransform parent;
    RectTransform dropDown;
    RectTransform dropDownList;

    InputField inputField;
    Button button;

    public int dropDownMaxHeight = 200;
    public int scrollSensitivity = 20;

    /// <summary>
    /// Sum of the item button heights, used to cap the drop-down's size.
    /// </summary>
    int dropDownListHeight;
    int selectedIndex;
    bool isExtended;

    /// <summary>
    /// inputField is assigned only in Start, so this and SelectedName need Start to have run.
    /// </summary>
    public bool IsEmpty
    {
        get { return string.IsNullOrEmpty(inputField.text); }
    }

    public string SelectedName
    {
        get { return inputField.text; }
    }

    /// <summary>
    /// Where the open drop-down is re-parented: the enclosing canvas if one is found, otherwise
    /// this object's parent.
    /// </summary>
    public Transform DropDownParent { get; set; }

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        dropDown = CreateDropDown(rectTransform);
        dropDownList = CreateDropDownList(dropDown);

        //assign the scroller content to the list:
        dropDown.GetComponent<ScrollRect>().content = dropDownList;

        dropDown.gameObject.SetActive(false);
        isExtended = false;
    }

    void Start()
    {
        inputField = GetComponentInChildren<InputField>();
        button = GetComponentInChildren<Button>();
        button.onClick.AddListener(OnButtonClick);
        button.name = "Button";

        canvas = UIHelper.FindCanvas(transform);

        if (canvas == null)
        {
            DropDownParent = transform.parent;
            return;
        }

        DropDownParent = canvas.transform;
    }

    /// <summary>
    /// Opening moves the drop-down to DropDownParent; closing moves it back under this object.
    /// </summary>
    void OnButtonClick()
    {
        if (!isExtended)
        {
            SetExtended(true, DropDownParent);
            return;
        }

        SetExtended(false, transform);
    }

    /// <summary>
    /// Resets the height total, adds one button per name in order, and sizes the list to the summed
    /// height so the ScrollRect knows its content size.
    /// </summary>
    public void Populate(string[] item_table)
    {
        dropDownListHeight = 0;
        //create items in the comboBox
        for (int i = 0; i < item_table.Length; i++)
        {
            CreateItem(item_table[i], i, dropDownList);
        }

        Vector2 size = dropDownList.sizeDelta;
        size.y = dropDownListHeight;
        dropDownList.sizeDelta = size;
    }

    public void PopulateGeneric<T>(T[] item_table)
    {
        string[] strings = new string[item_table.Length];
        for (int i = 0; i < item_table.Length; i++)
        {
            strings[i] = item_table[i].ToString();
        }

        Populate(strings);
    }

    /// <summary>
    /// Only enum types are supported, using their member names; any other type throws
    /// NotImplementedException.
    /// </summary>
    public void Populate(System.Type type)
    {
        if (type.IsEnum)
        {
            Populate(System.Enum.GetNames(type));
            return;
        }

        throw new System.NotImplementedException("ComboBox UI component cannot be populate with: " + type.ToString());
    }

    public void Select(string item_name)
    {
        StartCoroutine(SelectRoutine(item_name));
    }

    /// <summary>
    /// Waits until Start has found the input field, so Select can be called earlier; it sets only
    /// the text and neither changes selectedIndex nor raises SelectionChanged.
    /// </summary>
    IEnumerator SelectRoutine(string item_name)
    {
        while (inputField == null)
        {
            yield return null;
        }

        inputField.text = item_name;
    }

    void SetExtended(bool is_extended, Transform parent)
    {
        // The box's world rectangle is taken before re-parenting and used to place the drop-down's
        // top-left corner at the box's bottom-left edge.
        UnityEngine.Rect worldRect = UIHelper.GetWorldRect(rectTransform);

        dropDown.gameObject.SetActive(is_extended);

        //assign the list to the button parent
        dropDown.SetParent(parent, true);
        dropDown.anchorMax = dropDown.anchorMin = Vector2.zero;
        dropDown.pivot = new Vector2(0, 1);
        dropDown.anchoredPosition = new Vector2(worldRect.x, worldRect.min.y);
        dropDown.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, worldRect.width);
        // Height is the list height capped at dropDownMaxHeight: a 300-high list with the default
        // 200 shows 200 and scrolls the rest.
        dropDown.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Min(dropDownListHeight, dropDownMaxHeight));

        //set currently selected item as selected in the ui event system
        if (selectedIndex < dropDownList.childCount)
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(dropDownList.GetChild(selectedIndex).gameObject);
        }

        isExtended = is_extended;
    }

    #region UI Construction
    /// <summary>
    /// scrollSensitivity is read here in Awake, so later changes to the field do not reach the
    /// ScrollRect.
    /// </summary>
    RectTransform CreateDropDown(RectTransform owner)
    {
        //create a drop down
        GameObject gameObject = new GameObject();
        gameObject.name = "ComboBoxDropDown";

        var image = gameObject.AddComponent<Image>();
        UnityEngine.UI.ScrollRect scrollRect = gameObject.AddComponent<ScrollRect>();
        scrollRect.horizontal = false;
        scrollRect.vertical = true;
        scrollRect.scrollSensitivity = scrollSensitivity;
        scrollRect.movementType = ScrollRect.MovementType.Clamped;
        gameObject.AddComponent<Mask>();
        var layout = gameObject.AddComponent<LayoutElement>();
        // ignoreLayout keeps any parent layout group from positioning the drop-down.
        layout.ignoreLayout = true;

        RectTransform rectTransform = (RectTransform)gameObject.transform;
        rectTransform.SetParent(owner, false);

        return rectTransform;
    }

    RectTransform CreateDropDownList(RectTransform parent)
    {
        GameObject list = new GameObject();
        list.name = "List";

        //NOTE: visual input:
        var image = list.AddComponent<Image>();


        var vertical_group = list.AddComponent<VerticalLayoutGroup>();
        vertical_group.childForceExpandHeight = false;

        RectTransform rectTransform = (RectTransform)list.transform;
        rectTransform.SetParent(parent, false);
        // Anchored to the top edge with a top pivot, so the list grows downward from the top of
        // the drop-down.
        rectTransform.anchorMin = new Vector2(0, 1);
        rectTransform.anchorMax = new Vector2(1, 1);
        rectTransform.pivot = new Vector2(0, 1);
        rectTransform.anchoredPosition = new Vector2(0, 0);
        rectTransform.sizeDelta = new Vector2(0, 0);

        return rectTransform;
    }

    void CreateItem(string item_name, int item_index, RectTransform parent)
    {
        Button button = UIComponentFactory.Instance.InstantiateItem(item_name, parent);

        //bind button click
        button.onClick.AddListener
        (
            () => 
            {
                OnClick(item_name, item_index);
            }
        );

        // Each button's height is added when it is created and truncated to an int.
        dropDownListHeight += (int)(button.transform as RectTransform).rect.height;
    }

    #endregion

    void OnClick(string item_name, int item_index)
    {
        SetExtended(false, transform);
        inputField.text = item_name;
        selectedIndex = item_index;

        //trigger the change event
        if (SelectionChanged != null)
        {
            SelectionChanged(item_name);
        }
    }
}
