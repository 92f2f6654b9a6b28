using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// This class is a window with which one can select a connection.
/// </summary>
[RequireComponent(typeof(UIWindow))]
public class RoomConnectionDialog : DialogBase
{
    private RectTransform roomBTransform;

    private Vector2 sizeDelta;

    private Button connect;

    public LevelEditor.RoomProxy RoomA { get; private set; }

    public LevelEditor.RoomProxy RoomB { get; private set; }

    public Location ConnectionLocation { get; private set; }

    public void Initialize(LevelEditor.RoomProxy room_a, LevelEditor.RoomProxy room_b)
    {
        // Set before any panel or button is made, because both use it for their size and their
        // offset from the centre.
        sizeDelta = new Vector2(100.0f, 100.0f);

        RoomA = room_a;
        RoomB = room_b;

        ConnectionLocation = Location.NONE;

        UIWindow window = GetComponent<UIWindow>();

        // Sides blocked by an existing connection show red.
        ColorBlock disabled_block = ColorBlock.defaultColorBlock;
        disabled_block.disabledColor = Color.red;

        // Set innards of window

        // Room A container
        CreatePanel(room_a.Room.Path, new Color32(225, 225, 225, 225));

        // Buttons
        CreateButton(Location.TOP, disabled_block, window.contentContainer);
        CreateButton(Location.RIGHT, disabled_block, window.contentContainer);
        CreateButton(Location.BOTTOM, disabled_block, window.contentContainer);
        CreateButton(Location.LEFT, disabled_block, window.contentContainer);

        // Room B container
        roomBTransform = CreatePanel(room_b.Room.Path, new Color32(225, 225, 225, 225));

        // Room B waits in the upper-left corner, inset 10 px, until a side is picked.
        UIComponentFactory.Instance.SetAnchor(roomBTransform, TextAnchor.UpperLeft, true);
        roomBTransform.anchoredPosition = new Vector2(10, -10);

        // Connect button
        connect = UIComponentFactory.Instance.InstantiateButton("Connect", window.contentContainer);

        connect.onClick.AddListener(OnConnect);

        // Stays off until OnCLick records a location.
        connect.enabled = false;

        UIHelper.Align(connect.transform as RectTransform, TextAnchor.LowerRight, new Vector2(-10.0f, 10.0f));
    }

    /// <summary>
    /// A location was selected, this method moves Room B to that location and activates the connect button
    /// </summary>
    private void OnCLick(Location location)
    {
        ConnectionLocation = location;

        connect.enabled = true;

        // Position Room B where location is
        UIComponentFactory.Instance.SetAnchor(roomBTransform, TextAnchor.MiddleCenter, true);
        // Places Room B over the chosen button, one panel size from Room A. With 100 x 100 panels,
        // RIGHT gives (100, 0).
        roomBTransform.anchoredPosition = GetPositionFromLocation(location);
    }

    private void OnConnect()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Create a panel displaying text
    /// </summary>
    private RectTransform CreatePanel(string text, Color32 color)
    {
        // Panels are centred; callers re-anchor them as needed.
        UIWindow window = GetComponent<UIWindow>();

        UIComponentFactory factory = UIComponentFactory.Instance;

        RectTransform panel_transform = factory.InstantiatePanel(window.contentContainer);

        panel_transform.sizeDelta = this.sizeDelta;
        panel_transform.GetComponent<Image>().color = color;

        factory.SetAnchor(panel_transform, TextAnchor.MiddleCenter, true);

        RectTransform text_transform = factory.InstantiateText(text, panel_transform, TextAnchor.MiddleCenter).rectTransform;

        factory.Stretch(text_transform, UIComponentStretch.HorizontalAndVertical);

        return panel_transform;
    }

    /// <summary>
    /// Create a button and place it relative to where it was asked to be created
    /// </summary>
    private Button CreateButton(Location location, ColorBlock color_block, Transform parent)
    {
        Button button = UIComponentFactory.Instance.InstantiateButton(location.ToString(), parent);

        button.colors = color_block;

        // set callback
        button.onClick.AddListener(() => { OnCLick(location); });

        // disable based on whether the selected and current room have a connection through the location
        button.interactable = !RoomA.HasConnection(RoomB) && !RoomA.HasConnection(location) 
                && !RoomB.HasConnection(location.GetOpposite());

        // move button into place
        RectTransform transform = (button.transform as RectTransform);

        transform.sizeDelta = sizeDelta;

        transform.anchoredPosition = GetPositionFromLocation(location);

        return button;
    }

    private Vector2 GetPositionFromLocation(Location location)
    {
        switch (location)
        {
            case Location.TOP:
                return new Vector2(0, sizeDelta.y);

            case Location.RIGHT:
                return new Vector2(sizeDelta.x, 0);

            case Location.BOTTOM:
                return new Vector2(0, -sizeDelta.y);

            case Location.LEFT:
                return new Vector2(-sizeDelta.x, 0);

            // NONE and unknown values map to the centre, where Room A sits.
            default:
                return Vector2.zero;
        }
    }
}
