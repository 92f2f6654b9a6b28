/*
 * Builds Unity UI widgets in code, from plain panels, texts, buttons, toggles and input fields up
 * to composite windows, combo boxes, menu bars, ranges and typed fields. A single lazily created
 * instance loads the listed builtin sprites from Resources once, and the builders read them from
 * that table. Composite builders call the simpler ones, lay out the children with SetAnchor,
 * Stretch and direct RectTransform values, and attach the result under the optional parent last.
 * Instantiate maps a UIComponentType to a widget with default settings, and InstantiateField picks
 * a widget from a System.Type and tags it with a UIField.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIComponentFactory {

    /// <summary>
    /// Created on the first read of Instance. The constructor is private and is only called there,
    /// so every method runs on this one object.
    /// </summary>
    private static UIComponentFactory instance;

    /// <summary>
    /// Maps each listed builtin name to the sprite loaded from Resources/UI/Builtin. Builders that
    /// index it directly, such as InstantiatePanel with "Background", throw KeyNotFoundException if
    /// that sprite was not loaded.
    /// </summary>
    private Dictionary<string, Sprite> builtinSpriteTable;

    // Storing names here might be dangerous in case Unity changes the default builtin sprite names
    private string[] builtinSpriteNames = new string[] { "Background", "Checkmark", "InputFieldBackground", "Knob", "UISprite" };

    /// <summary>
    /// Loads every sprite under UI/Builtin and throws NotSupportedException when none load. It
    /// keeps only sprites whose name matches an entry of builtinSpriteNames and ignores all others.
    /// </summary>
    private UIComponentFactory() {
        /* The builtin Unity sprites are expected as sprite files in the Resources directory.
         * Here we read those files and store them in a table.
         */
        Sprite[] loaded_sprites = Resources.LoadAll<Sprite>("UI/Builtin");

        builtinSpriteTable = new Dictionary<string, Sprite>();

        if (loaded_sprites.Length == 0) {
            throw new System.NotSupportedException("UIComponentFactory uses the builtin unity resources make sure they have been generated (GameObject>UI>Custom)");
        }

        for (int i = 0; i < loaded_sprites.Length; ++i) {
            Sprite sprite = loaded_sprites[i];
            string sprite_name = sprite.name;

            for (int j = 0; j < builtinSpriteNames.Length; ++j) {
                string table_name = builtinSpriteNames[j];

                // If two loaded sprites share a listed name, Dictionary.Add throws
                // ArgumentException on the second one and construction fails.
                if (sprite_name == table_name) {
                    // Only store the images that we know exist in Unity
                    // WARNING: Names don't have to be unique!
                    builtinSpriteTable.Add(table_name, sprite);
                }
            }
        }
    }

    /// <summary>
    /// If the constructor throws, instance stays null, so the next read tries the load again.
    /// </summary>
    public static UIComponentFactory Instance {
        get {
            if (instance == null) {
                instance = new UIComponentFactory();
            }

            return instance;
        }
    }

    /// <summary>
    /// A sprite with any nonzero border (the left, bottom, right and top insets) is drawn sliced,
    /// so its corners keep their size. A null sprite or a zero border keeps the Image's default
    /// type.
    /// </summary>
    private Image AddImage(GameObject game_object, Sprite sprite = null) {
        Image image = game_object.AddComponent<Image>();
        image.sprite = sprite;

        // 9 Sliced
        if (sprite != null) {
            if (sprite.border.magnitude != 0) {
                image.type = Image.Type.Sliced;
            }
        }

        return image;
    }

    /// <summary>
    /// worldPositionStays is false, so sizes and offsets set before parenting are kept as local
    /// values. With a null parent the object stays at the scene root.
    /// </summary>
    private void SetParent(Transform child, Transform parent) {
        if (parent != null) {
            child.transform.SetParent(parent, false);
        }
    }

    /// <summary>
    /// Fills the input field and then insets the text: sizeDelta (-20,-13) trims 10 px per side and
    /// 6.5 px top and bottom. The -0.5 y shift, with the default centre pivot, makes that 7 px at
    /// the top and 6 px at the bottom, so a 160x30 field gets a 140x17 text area.
    /// </summary>
    private void SetInputFieldTextTransform(Text text) {
        Stretch((RectTransform)text.transform, UIComponentStretch.HorizontalAndVertical);

        RectTransform rect_t = text.GetComponent<RectTransform>();
        rect_t.anchoredPosition = new Vector2(0, -0.5f + 0);
        rect_t.sizeDelta = new Vector2(-20, -13);
    }

    /// <summary>
    /// Unlike the direct table lookups in the builders, an unknown name gives null instead of an
    /// exception.
    /// </summary>
    public Sprite GetBuiltinSprite(string name) {
        if (builtinSpriteTable.ContainsKey(name)) {
            return builtinSpriteTable[name];
        }

        return null;
    }

    /// <summary>
    /// The normal state is fully transparent, and highlight and press add a faint tint. Fields left
    /// unset, such as fadeDuration, stay at zero in the new struct, so transitions are instant.
    /// </summary>
    public ColorBlock GetSelectableColorBlock() {
        return new ColorBlock() {
            normalColor = new Color32(255, 255, 255, 0),
            highlightedColor = new Color32(80, 200, 255, 50),
            pressedColor = new Color32(255, 220, 100, 50),
            disabledColor = new Color32(200, 200, 200, 128),
            colorMultiplier = 1.0f
        };
    }

    /// <summary>
    /// Builds a widget with default text and no parent. Any type not listed throws
    /// NotImplementedException.
    /// </summary>
    public GameObject Instantiate(UIComponentType type) {
        switch (type) {
            case UIComponentType.BuiltinPanel:
                return InstantiatePanel().gameObject;
            case UIComponentType.BuiltinText:
                return InstantiateText("New Text").gameObject;
            case UIComponentType.BuiltinButton:
                return InstantiateButton("Button").gameObject;
            case UIComponentType.BuiltinToggle:
                return InstantiateBuiltinToggle("Toggle").gameObject;
            case UIComponentType.BuiltinInputField:
                return InstantiateInputField().gameObject;
            case UIComponentType.Window:
                return InstantiateWindow().gameObject;
            case UIComponentType.ComboBox:
                return InstantiateComboBox().gameObject;
            case UIComponentType.MenuBar:
                return InstantiateMenuBar().gameObject;
            case UIComponentType.Item:
                return InstantiateItem("New Item").gameObject;
            case UIComponentType.Toggle:
                return InstantiateToggle("Toggle").gameObject;
            case UIComponentType.Range:
                return InstantiateRange().gameObject;
        }

        throw new System.NotImplementedException();
    }

    /// <summary>
    /// A semi-transparent sliced Background panel. After parenting it is stretched to fill its
    /// parent exactly, with zero offsets.
    /// </summary>
    public RectTransform InstantiatePanel(Transform parent = null) {
        Image image = new GameObject().AddComponent<Image>();
        image.name = "Panel";

        image.sprite = builtinSpriteTable["Background"];
        image.type = Image.Type.Sliced;

        image.color = new Color32(255, 255, 255, 100);

        SetParent(image.transform, parent);

        Stretch((RectTransform)image.transform, UIComponentStretch.HorizontalAndVertical);
        return image.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Dark grey text in the builtin Arial font with a 160x30 box, parented last.
    /// </summary>
    public Text InstantiateText(string txt, Transform parent = null, TextAnchor alignment = TextAnchor.UpperLeft) {
        Text text = new GameObject().AddComponent<Text>();
        text.name = "Text";
        text.text = txt;
        text.alignment = alignment;
        text.color = new Color32(50, 50, 50, 255);
        text.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 30);
        text.font = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
        SetParent(text.transform, parent);

        return text;
    }

    public Image InstantiateImage(Transform parent = null) {
        return InstantiateImage(null, parent);
    }

    public Image InstantiateImage(Sprite sprite, Transform parent = null) {
        Image image = AddImage(new GameObject(), sprite);
        SetParent(image.transform, parent);
        return image;
    }

    public RawImage InstantiateRawImage(Texture texture, Transform parent = null) {
        RawImage image = new GameObject().AddComponent<RawImage>();
        image.texture = texture;
        SetParent(image.transform, parent);
        return image;
    }

    /// <summary>
    /// Puts a sliced UISprite background and a Button on one object. The centred label is stretched
    /// over the whole button.
    /// </summary>
    public Button InstantiateButton(string txt, Transform parent = null) {
        GameObject game_object = new GameObject();
        Image image = game_object.AddComponent<Image>();
        image.sprite = builtinSpriteTable["UISprite"];
        image.type = Image.Type.Sliced;
        Button button = game_object.AddComponent<Button>();
        button.name = "Button";
        button.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 30);
        Text buttonText = InstantiateText(txt, button.transform, TextAnchor.MiddleCenter);
        Stretch((RectTransform)buttonText.transform, UIComponentStretch.HorizontalAndVertical);
        SetParent(button.transform, parent);

        return button;
    }

    /// <summary>
    /// Builds three children: a 20x20 Background box that serves as the toggle's target graphic, a
    /// Checkmark that fills the box and serves as the toggle's graphic, and a Label.
    /// </summary>
    public Toggle InstantiateBuiltinToggle(string text, Transform parent = null) {
        GameObject game_object = new GameObject();
        Toggle toggle = game_object.AddComponent<Toggle>();
        Image background = InstantiateImage(GetBuiltinSprite("UISprite"), toggle.transform);
        Image checkmark = InstantiateImage(GetBuiltinSprite("Checkmark"), background.transform);
        Text label = InstantiateText(text, toggle.transform);

        toggle.name = "Toggle";
        background.name = "Background";
        checkmark.name = "Checkmark";
        label.name = "Label";

        toggle.targetGraphic = background;
        toggle.graphic = checkmark;

        ((RectTransform)toggle.transform).sizeDelta = new Vector2(160, 20);

        RectTransform rect_t = (RectTransform)background.transform;
        SetAnchor(rect_t, TextAnchor.UpperLeft);
        rect_t.anchoredPosition = new Vector2(10, -10);
        rect_t.sizeDelta = new Vector2(20, 20);

        Stretch((RectTransform)checkmark.transform, UIComponentStretch.HorizontalAndVertical);

        // The label is stretched, then made 28 px narrower and 3 px shorter and moved by (10,-1)
        // from its centre pivot. In the 160x20 toggle that leaves 24 px on the left for the box, 4
        // px on the right, 2.5 px at the top and 0.5 px at the bottom.
        rect_t = (RectTransform)label.transform;
        Stretch(rect_t, UIComponentStretch.HorizontalAndVertical);
        rect_t.anchoredPosition = new Vector2(10, -1);
        rect_t.sizeDelta = new Vector2(-28, -3);

        SetParent(toggle.transform, parent);

        return toggle;
    }

    /// <summary>
    /// The placeholder is half-transparent italic grey, and the text child does not interpret
    /// rich-text tags. Both children exist before the InputField component is added and are then
    /// wired in as placeholder and textComponent.
    /// </summary>
    public InputField InstantiateInputField(Transform parent = null) {
        GameObject game_object = new GameObject();
        Image background = game_object.AddComponent<Image>();
        background.sprite = builtinSpriteTable["InputFieldBackground"];
        background.type = Image.Type.Sliced;

        Text placeholder = InstantiateText("Enter text...", game_object.transform);
        placeholder.name = "Placeholder";

        placeholder.text = "Enter text...";
        placeholder.color = new Color32(50, 50, 50, 128);
        placeholder.fontStyle = FontStyle.Italic;

        SetInputFieldTextTransform(placeholder);

        Text text = InstantiateText(string.Empty, game_object.transform);
        text.supportRichText = false;

        SetInputFieldTextTransform(text);

        InputField input_field = game_object.AddComponent<InputField>();
        input_field.name = "InputField";
        input_field.placeholder = placeholder;
        input_field.textComponent = text;

        input_field.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 30);

        SetParent(input_field.transform, parent);

        return input_field;
    }

    /// <summary>
    /// Builds a 640x480 blue panel centred on its anchor, with a white title, a 20x20 close button
    /// 5 px in from the top-right corner and a white content panel. The UIWindow component receives
    /// references to the title, the button and the content.
    /// </summary>
    public UIWindow InstantiateWindow(Transform parent = null) {
        float window_width = 640;
        float window_height = 480;

        RectTransform window = InstantiatePanel(null);
        window.GetComponent<Image>().color = new Color32(100, 100, 255, 255);
        SetAnchor(window, TextAnchor.MiddleCenter, true);
        window.sizeDelta = new Vector2(window_width, window_height);

        Text title = InstantiateText("Window", window);
        title.color = Color.white;

        RectTransform window_title_t = (RectTransform)title.transform;

        SetAnchor(window_title_t, TextAnchor.UpperLeft, true);
        // Stretch keeps the title's 30 px height and vertical anchor and makes it as wide as the
        // window. The offset then moves it 10 px right and 10 px down.
        Stretch(window_title_t, UIComponentStretch.Horizontal);
        window_title_t.anchoredPosition = new Vector2(10, -10);

        Button window_close = InstantiateButton("X", window);

        RectTransform window_close_t = (RectTransform)window_close.transform;
        SetAnchor(window_close_t, TextAnchor.UpperRight, true);
        window_close_t.anchoredPosition = new Vector2(-5, -5);
        window_close_t.sizeDelta = new Vector2(20, 20);

        // The content fills the window less 10 px in width and 35 px in height, so 630x445 in a
        // 640x480 window. It is placed by its UpperLeft pivot at (5,-30).
        RectTransform content_panel = InstantiatePanel(window);
        Stretch(content_panel, UIComponentStretch.HorizontalAndVertical);
        content_panel.pivot = UIHelper.GetPivot(TextAnchor.UpperLeft);
        content_panel.anchoredPosition = new Vector2(5, -30);
        content_panel.sizeDelta = new Vector3(-10, -35, 0);
        content_panel.GetComponent<Image>().color = Color.white;

        UIWindow ui_window = window.gameObject.AddComponent<UIWindow>();
        ui_window.title = title;
        ui_window.closeButton = window_close;
        ui_window.contentContainer = content_panel;
        ui_window.name = "Window";

        SetParent(window, parent);

        return ui_window;
    }

    /// <summary>
    /// A 160x30 box holds an input field on the left and a 30 px wide "v" button on the right,
    /// stretched to full height. The field's sizeDelta of -30 leaves exactly the button's width, so
    /// the field is 130 px wide.
    /// </summary>
    public UIComboBox InstantiateComboBox(Transform parent = null) {
        UIComboBox combo_box = new GameObject().AddComponent<UIComboBox>();
        combo_box.name = "ComboBox";

        ((RectTransform)combo_box.transform).sizeDelta = new Vector2(160, 30);

        InputField label_input = InstantiateInputField(combo_box.transform);
        RectTransform label_rt = (RectTransform)label_input.transform;
        Stretch(label_rt, UIComponentStretch.HorizontalAndVertical);
        label_rt.pivot = UIHelper.GetPivot(TextAnchor.MiddleLeft);
        label_rt.anchoredPosition = new Vector2(0, 0);
        label_rt.sizeDelta = new Vector2(-30, 0);

        Button button = InstantiateButton("v", combo_box.transform);
        RectTransform button_rt = (RectTransform)button.transform;
        SetAnchor(button_rt, TextAnchor.MiddleRight, true);
        Stretch(button_rt, UIComponentStretch.Vertical);
        button_rt.anchoredPosition = new Vector2(0, 0);
        button_rt.sizeDelta = new Vector2(30, 0);

        SetParent(combo_box.transform, parent);
        return combo_box;
    }

    /// <summary>
    /// A 20 px tall bar stretched across the top of its parent. It relies on a
    /// HorizontalLayoutGroup already being present on the UIMenuBar object, and it gives children
    /// full height without spreading them over spare width.
    /// </summary>
    public UIMenuBar InstantiateMenuBar(Transform parent = null) {
        UIMenuBar menu_bar = new GameObject().AddComponent<UIMenuBar>();
        menu_bar.name = "MenuBar";

        RectTransform rt_menu_bar = (RectTransform)menu_bar.transform;

        rt_menu_bar.sizeDelta = new Vector2(0, 20);

        SetAnchor(rt_menu_bar, TextAnchor.UpperCenter, true);
        Stretch(rt_menu_bar, UIComponentStretch.Horizontal);

        HorizontalLayoutGroup layout_group = menu_bar.GetComponent<HorizontalLayoutGroup>();
        layout_group.childForceExpandHeight = true;
        layout_group.childForceExpandWidth = false;

        SetParent(menu_bar.transform, parent);
        return menu_bar;
    }

    /// <summary>
    /// A flat button for menus: the selectable colour block, no sprite, left-aligned text, a 160x20
    /// size, and a LayoutElement that keeps it at least 20 px tall inside layout groups. Its name
    /// is the text with " (Item)" appended.
    /// </summary>
    public Button InstantiateItem(string txt, Transform parent = null) {
        Button button = InstantiateButton(txt, null);
        button.name = txt + " (Item)";

        button.colors = GetSelectableColorBlock();
        button.GetComponent<Image>().sprite = null;
        button.GetComponentInChildren<Text>().alignment = TextAnchor.MiddleLeft;

        ((RectTransform)button.transform).sizeDelta = new Vector2(160, 20);

        LayoutElement layout_element = button.gameObject.AddComponent<LayoutElement>();
        layout_element.minHeight = 20;

        SetParent(button.gameObject.transform, parent);
        return button;
    }

    /// <summary>
    /// GetComponentInChildren returns the first match in depth-first order. The toggle root has
    /// neither an Image nor a Text, so these calls reach the Background box and the Label. The box
    /// moves to the upper-right corner and the label is re-pivoted to the lower left.
    /// </summary>
    public Toggle InstantiateToggle(string text, Transform parent = null) {
        Toggle toggle = InstantiateBuiltinToggle(text);
        
        RectTransform rt = (RectTransform)toggle.GetComponentInChildren<Image>().transform;
        SetAnchor(rt, TextAnchor.UpperRight, true);
        rt.anchoredPosition = Vector2.zero;

        rt = (RectTransform)toggle.GetComponentInChildren<Text>().transform;
        rt.pivot = UIHelper.GetPivot(TextAnchor.LowerLeft);
        rt.anchoredPosition = new Vector2(5, 1);
        rt.sizeDelta = new Vector2(-28, -3);
        SetParent(toggle.transform, parent);

        return toggle;
    }

    /// <summary>
    /// Builds a row with a "From:" label and input on the left half and a "To:" label and input on
    /// the right half. Each input spans its half less 40 px, so at the default 160 px width each
    /// input is 40 px wide. factory is this same single instance.
    /// </summary>
    public UIRange InstantiateRange(Transform parent = null) {
        UIRange range = new GameObject().AddComponent<UIRange>();

        ((RectTransform)range.transform).sizeDelta = new Vector2(160, 30);

        UIComponentFactory factory = UIComponentFactory.Instance;

        Text from_text = factory.InstantiateText("From:", range.transform);
        from_text.alignment = TextAnchor.MiddleLeft;

        RectTransform from_text_t = (RectTransform)from_text.transform;

        factory.SetAnchor(from_text_t, TextAnchor.UpperLeft, true);

        from_text_t.sizeDelta = new Vector2(80, 30);
        from_text_t.anchoredPosition = new Vector2(0, 0);

        InputField range_from = factory.InstantiateInputField(range.transform);

        RectTransform range_from_t = (RectTransform)range_from.transform;
        range_from_t.anchorMin = new Vector2(0, 1);
        range_from_t.anchorMax = new Vector2(0.5f, 1);
        range_from_t.pivot = UIHelper.GetPivot(TextAnchor.UpperLeft);
        range_from_t.anchoredPosition = new Vector2(40, 0);
        // Keeps the 30 px height from InstantiateInputField while shortening the width.
        range_from_t.sizeDelta = new Vector2(-40, range_from_t.sizeDelta.y);

        Text to_text = factory.InstantiateText("To:", range.transform);
        to_text.alignment = TextAnchor.MiddleLeft;

        RectTransform to_text_t = (RectTransform)to_text.transform;

        factory.SetAnchor(to_text_t, TextAnchor.UpperCenter);

        to_text_t.pivot = UIHelper.GetPivot(TextAnchor.UpperLeft);
        to_text_t.sizeDelta = new Vector2(75, 30);
        to_text_t.anchoredPosition = new Vector2(5, 0);

        InputField range_to = factory.InstantiateInputField(range.transform);

        RectTransform range_to_t = (RectTransform)range_to.transform;
        range_to_t.anchorMin = new Vector2(0.5f, 1);
        range_to_t.anchorMax = new Vector2(1, 1);
        range_to_t.pivot = UIHelper.GetPivot(TextAnchor.UpperLeft);
        range_to_t.anchoredPosition = new Vector2(40, 0);
        range_to_t.sizeDelta = new Vector2(-40, range_to_t.sizeDelta.y);

        range.name = "Range";

        range.fromInput = range_from;
        range.toInput = range_to;

        SetParent(range.transform, parent);
        return range;
    }

    /// <summary>
    /// Chooses a widget by type: bool gives a toggle, other primitives and strings a label plus an
    /// input field, and enums a populated combo box. Any other type throws NotSupportedException.
    /// The result gets a LayoutElement whose minHeight is the widget's height, and a UIField that
    /// records the type.
    /// </summary>
    public UIField InstantiateField(string name, System.Type type) {
        GameObject game_object = null;
        
        // Primitives and strings
        if (type.IsPrimitive || type == typeof(string)) {
            if (type == typeof(bool)) {
                game_object = InstantiateToggle(name).gameObject;
            } else {
                // The label's share of the width. In a 160 px row a string gets a 56 px label and
                // a 104 px input; any other primitive gets a 120 px label and a 40 px input.
                float label_ratio;

                if (type == typeof(string)) {
                    label_ratio = 0.35f;
                } else {
                    label_ratio = 0.75f;
                }

                game_object = new GameObject();

                // Adding a RectTransform replaces the new object's plain Transform so that it can
                // be sized.
                RectTransform rect_t = game_object.AddComponent<RectTransform>();
                rect_t.sizeDelta = new Vector2(160, 30);

                rect_t = (RectTransform)InstantiateInputField(game_object.transform).transform;
                rect_t.anchorMin = new Vector2(label_ratio, 0);
                rect_t.anchorMax = new Vector2(1, 0);
                rect_t.pivot = UIHelper.GetPivot(TextAnchor.LowerRight);
                rect_t.anchoredPosition = Vector2.zero;
                Vector2 size_delta = rect_t.sizeDelta;
                size_delta.x = 0;
                rect_t.sizeDelta = size_delta;

                rect_t = (RectTransform)InstantiateText(name, game_object.transform, TextAnchor.MiddleLeft).transform;
                rect_t.anchorMin = new Vector2(0, 0.5f);
                rect_t.anchorMax = new Vector2(label_ratio, 0.5f);
                rect_t.pivot = UIHelper.GetPivot(TextAnchor.MiddleLeft);
                rect_t.anchoredPosition = new Vector2(5, 0);
                // -5 is so sizeDelta doesn't overlap the border of the window
                size_delta = rect_t.sizeDelta;
                size_delta.x = -5;
                rect_t.sizeDelta = size_delta;
            }
        } else if (type.IsEnum) {
            UIComboBox combo_box = InstantiateComboBox();
            combo_box.Populate(type);
            game_object = combo_box.gameObject;
        }

        if (game_object != null) {
            // Type.ToString gives the full name, for example "Field (System.Int32)".
            game_object.name = "Field (" + type + ")";
            LayoutElement layout_element = game_object.AddComponent<LayoutElement>();
            // This is 30 px for input rows and combo boxes and 20 px for toggles.
            layout_element.minHeight = ((RectTransform)game_object.transform).sizeDelta.y;

            UIField field = game_object.AddComponent<UIField>();
            field.FieldType = type;
            return field;
        }

        throw new System.NotSupportedException("Unsupported type: " + type);
    }

    /// <summary>
    /// The min and max anchors collapse to one point, so sizeDelta becomes the absolute size. The
    /// pivot is moved to that point only when set_pivot is true.
    /// </summary>
    public void SetAnchor(RectTransform transform, TextAnchor anchor, bool set_pivot = false) {
        Vector2 anchor_vec = UIHelper.GetPivot(anchor);
        transform.anchorMin = anchor_vec;
        transform.anchorMax = anchor_vec;

        if (set_pivot) {
            transform.pivot = anchor_vec;
        }
    }

    /// <summary>
    /// Starts from full stretch with zero offsets. Horizontal keeps the current vertical anchors, y
    /// position and height; Vertical keeps the horizontal ones. HorizontalAndVertical, or any other
    /// value, fills the parent exactly.
    /// </summary>
    public void Stretch(RectTransform transform, UIComponentStretch stretch) {
        Vector2 anchorMin = Vector2.zero;
        Vector2 anchorMax = Vector2.one;

        Vector2 anchoredPosition = Vector2.zero;
        Vector2 sizeDelta = Vector2.zero;

        switch (stretch) {
            case UIComponentStretch.Horizontal:
                anchorMin.y = transform.anchorMin.y;
                anchorMax.y = transform.anchorMax.y;
                anchoredPosition.y = transform.localPosition.y;
                sizeDelta.y = transform.sizeDelta.y;
                break;
            case UIComponentStretch.Vertical:
                anchorMin.x = transform.anchorMin.x;
                anchorMax.x = transform.anchorMax.x;
                anchoredPosition.x = transform.localPosition.x;
                sizeDelta.x = transform.sizeDelta.x;
                break;
        }

        transform.anchorMin = anchorMin;
        transform.anchorMax = anchorMax;
        transform.anchoredPosition = anchoredPosition;
        transform.sizeDelta = sizeDelta;
    }
}
