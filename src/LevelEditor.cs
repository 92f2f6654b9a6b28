/*
 * Edits a level as a graph of rooms laid out on a canvas view, and turns that graph into a `Level`
 * and back to JSON. Each loaded room becomes a `RoomProxy` square that keeps a side-keyed table of
 * its neighbours. Each link between two rooms is drawn by a `ConnectionProxy` line that destroys
 * itself when either room goes away. `GetLevelInstance` turns the proxies into `Room` instances
 * and item ranges for `Serialize`. `Deserialize` rebuilds proxies, links and item rows from JSON,
 * then lays the rooms out around the first one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System.Collections.Generic;

using Utility.JSON;

public class LevelEditor : EditorView
{
	#region Types

    /// <summary>
    /// Draggable, selectable square for one loaded room; holds the room's grid index, its technique
    /// and the neighbour on each side.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class RoomProxy : ManagedSelectable, IDragHandler, IPointerClickHandler
    {
        /// <summary>
        /// Carries the room's path to listeners on a double click.
        /// </summary>
        public class RoomProxyClickEvent : UnityEngine.Events.UnityEvent<string> {}

        #region Properties

        public UnityEngine.Events.UnityEvent onDestroy;
        public RoomProxyClickEvent onClick;
        /// <summary>
        /// Real time of the previous click, used to detect a double click.
        /// </summary>
        private float clickTime;
        public Point Index { get; set; }
        public RoomTechnique Room { get; set; }
        /// <summary>
        /// Stays null until the first link is added, so every reader checks for null first.
        /// </summary>
        public Dictionary<Location, RoomProxy> ConnectionTable { get; private set; }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Each side holds at most one neighbour; `Dictionary.Add` throws on a second entry for the
        /// same side, so `AddConnection` checks `HasConnection` before calling this.
        /// </summary>
        public void AddRoomConnection(Location location, RoomProxy room)
        {
            if (ConnectionTable == null)
            {
                ConnectionTable = new Dictionary<Location, LevelEditor.RoomProxy>();
            }
            ConnectionTable.Add(location, room);
        }

        public void RemoveRoomConnection(Location location)
        {
            ConnectionTable.Remove(location);
        }

        public bool HasConnection(Location location)
        {
            return ConnectionTable != null && ConnectionTable.ContainsKey(location);
        }

        /// <summary>
        /// Linear search over the neighbours, true if this room is linked to `room` on any side.
        /// </summary>
        public bool HasConnection(RoomProxy room)
        {
            return ConnectionTable != null && ConnectionTable.ContainsValue(room);
        }

        #endregion // Methods

        #region MessageHandlers

        protected override void Awake()
        {
            base.Awake();
            onDestroy = new UnityEngine.Events.UnityEvent();
            clickTime = 0.0f;
            onClick = new RoomProxyClickEvent();
        }

        /// <summary>
        /// Listeners such as `ConnectionProxy.DestroyConnection` and `LevelEditor.RemoveRoom` run
        /// before they are detached, so a room's lines and its table entry go with it.
        /// </summary>
        protected override void OnDestroy()
        {
            onDestroy.Invoke();
            onDestroy.RemoveAllListeners();
            onClick.RemoveAllListeners();
            base.OnDestroy();
        }

        /// <summary>
        /// Follows the pointer directly in screen space without clamping.
        /// </summary>
        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            transform.position = Input.mousePosition;
        }

        /// <summary>
        /// Two clicks less than 0.25 s apart count as a double click: clicks at 10.00 and 10.20
        /// give 0.20, which fires `onClick`. A third click at 10.40 also fires, because `clickTime`
        /// is updated on every click.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            float dt = Time.realtimeSinceStartup;
            if (dt - clickTime < 0.25f)
            {
                onClick.Invoke(Room.Path);
            }

            clickTime = dt;
        }

        #endregion // MessageHandlers
    }

    /// <summary>
    /// Line drawn between facing edges of two linked rooms; it keeps itself aligned each frame and
    /// removes the link when destroyed.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof(Image))]
    public class ConnectionProxy : ManagedSelectable
    {
        #region Fields

        RoomProxy from;
        RoomProxy to;
        Location location;

        RectTransform rectTransform;
        RectTransform from_transform;
        RectTransform to_transform;

        #endregion // Fields

        #region Methods

        /// <summary>
        /// Must be called once, right after creation, before the first `Update` reads the
        /// transforms. The pivot on the middle-left makes the line start at its position and grow
        /// along its width.
        /// </summary>
        public void Initialize(RoomProxy from, RoomProxy to, Location location)
        {
            this.from = from;
            this.to = to;
            this.location = location;

            rectTransform = this.transform as RectTransform;
            UIHelper.Align(rectTransform, TextAnchor.MiddleCenter, Vector2.zero);
            rectTransform.pivot = UIHelper.GetPivot(TextAnchor.MiddleLeft);
            from_transform = from.transform as RectTransform;
            to_transform = to.transform as RectTransform;

            from.onDestroy.AddListener(DestroyConnection);
            to.onDestroy.AddListener(DestroyConnection);
        }

        /// <summary>
        /// `rect` is local to each room's pivot, so adding `anchoredPosition` moves the edge
        /// midpoints into the shared view space. Rooms anchored at the centre by `AddRoom` make
        /// this consistent.
        /// </summary>
        public void Update()
        {
            Vector2 from, to;
            switch (location)
            {
                case Location.TOP:
                    from = new Vector2(from_transform.rect.center.x, from_transform.rect.max.y);
                    to = new Vector2(to_transform.rect.center.x, to_transform.rect.min.y);
                    break;

                case Location.RIGHT:
                    from = new Vector2(from_transform.rect.max.x, from_transform.rect.center.y);
                    to = new Vector2(to_transform.rect.min.x, to_transform.rect.center.y);
                    break;

                case Location.BOTTOM:
                    from = new Vector2(from_transform.rect.center.x, from_transform.rect.min.y);
                    to = new Vector2(to_transform.rect.center.x, to_transform.rect.max.y);
                    break;

                case Location.LEFT:
                    from = new Vector2(from_transform.rect.min.x, from_transform.rect.center.y);
                    to = new Vector2(to_transform.rect.max.x, to_transform.rect.center.y);
                    break;

                default:
                    return;
            }

            from += from_transform.anchoredPosition;
            to += to_transform.anchoredPosition;

            // Acos gives only 0..180°, so a negative dy mirrors it. For example, from (0,0) to
            // (0,-60): dx = 0, distance 60, acos(0) = 90°, and dy < 0 turns it into 270°, a line
            // pointing down.
            float distance = Vector2.Distance(from, to);
            float dx = to.x - from.x;
            float angle = Mathf.Acos(dx / distance) * Mathf.Rad2Deg;
            if (to.y - from.y < 0.0f)
            {
                angle = 360.0f - angle;
            }

            rectTransform.anchoredPosition = from;
            // Width is the span between the edge points; the line is 4 units thick.
            rectTransform.sizeDelta = new Vector2(distance, 4.0f);
            rectTransform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);
        }

        private void DestroyConnection()
        {
            GameObject.Destroy(gameObject);
        }

        /// <summary>
        /// Undoes both entries that `LevelEditor.AddConnection` made: this side on `from` and the
        /// opposite side on `to`. It also detaches the listeners so a surviving room no longer
        /// refers to this line.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (from != null)
            {
                from.RemoveRoomConnection(location);
                from.onDestroy.RemoveListener(DestroyConnection);
            }

            if (to != null)
            {
                to.RemoveRoomConnection(LocationHelper.GetOpposite(location));
                to.onDestroy.RemoveListener(DestroyConnection);
            }
        }

        #endregion // Methods
    }

    /// <summary>
    /// Editor row pairing an item type combo box with a min/max range; converts to and from
    /// `Level.ItemRange`.
    /// </summary>
    [RequireComponent(typeof(VerticalLayoutGroup))]
    class ItemRange : UIComponent
    {
        #region Properties

        public UIComboBox Item { get; private set; }
        public UIRange Range { get; private set; }

        #endregion // Properties

        #region MessageHandlers

        protected override void Awake()
        {
            base.Awake();

            GetComponent<VerticalLayoutGroup>().childForceExpandHeight = false;

            // The combo box is filled from the `ItemType` enum, so `SetValue` selects by enum name
            // and `GetValue` parses the selected name back.
            Item = UIComponentFactory.Instance.InstantiateComboBox(transform);
            Item.Populate(typeof(ItemType));
            UIHelper.AddVerticalLayoutElement(Item.gameObject);

            Range = UIComponentFactory.Instance.InstantiateRange(transform);
            // New rows start with a 0..0 range.
            Range.fromInput.text = "0";
            Range.toInput.text = "0";
            UIHelper.AddVerticalLayoutElement(Range.gameObject);

            name = "ItemRange";
        }

        #endregion // MessageHandlers

        #region Methods

        public void SetValue(Level.ItemRange item_range)
        {
            Item.Select(item_range.itemType.ToString());
            Range.SetRange(item_range.range);
        }

        public Level.ItemRange GetValue()
        {
            return new Level.ItemRange()
            {
                itemType = (ItemType)System.Enum.Parse(typeof(ItemType), Item.SelectedName),
                range = Range.GetRangeAsPoint()
            };
        }

        #endregion // Methods
    }

	#endregion // Types

    #region Fields

    public RectTransform levelView;
    /// <summary>
    /// Size of every room square, also the step used by the automatic layout.
    /// </summary>
    public Vector3 roomProxySize = new Vector2(50.0f, 50.0f);
    /// <summary>
    /// Gap between rooms placed by the automatic layout; for example, 50 + 10 gives neighbours 60
    /// units apart.
    /// </summary>
    public float padding = 10.0f;

    /// <summary>
    /// Rooms in the order they were added; `Deserialize` relies on this order matching
    /// `level.RoomTable`.
    /// </summary>
    List<RoomProxy> roomProxyTable;
    Button btnConnectRooms;

    UIRange rangeItemsPerRoom;
    UIList listItemRangeTable;

    #endregion // Fields

    #region MessageHandlers

    protected override void Awake()
    {
        base.Awake();
        AddButton("Load Room", LoadRoom);
        btnConnectRooms = AddButton("Connect Rooms", ConnectRooms);
        AddButton("Remove Selected", RemoveSelected);

        // ITEMS PER ROOM
        UIHelper.AddVerticalLayoutElement(UIComponentFactory.Instance.InstantiateText("Items per room", transform, TextAnchor.MiddleLeft).gameObject);
        rangeItemsPerRoom = UIComponentFactory.Instance.InstantiateRange(transform);
        UIHelper.AddVerticalLayoutElement(rangeItemsPerRoom.gameObject);

        // ITEMS
        UIHelper.AddVerticalLayoutElement(UIComponentFactory.Instance.InstantiateText("Items", transform, TextAnchor.MiddleLeft).gameObject);
        listItemRangeTable = (new GameObject()).AddComponent<UIList>();
        listItemRangeTable.transform.SetParent(transform, false);
        listItemRangeTable.onAdd.AddListener(OnAddItem);

        roomProxyTable = new List<RoomProxy>();
    }

    /// <summary>
    /// `ConnectRooms` reads selection entries 0 and 1, so the button is enabled only when exactly
    /// two objects are selected.
    /// </summary>
    void Update()
    {
        btnConnectRooms.enabled = SelectionManager.Instance.Selection.Count == 2;
    }


    #endregion // MessageHandlers

    #region Methods

    /// <summary>
    /// Works in two passes. The first creates a `Room` for every proxy, so the second can find the
    /// instance for any neighbour while it wires up connections. Each link sits in both proxies'
    /// tables, so `AddConnection` is called from both ends.
    /// </summary>
    public override Level GetLevelInstance()
    {
        Dictionary<RoomProxy, Room> instanceTable = new Dictionary<RoomProxy, Room>();
        foreach (RoomProxy roomProxy in roomProxyTable)
        {
            instanceTable.Add(roomProxy, roomProxy.Room.InstantiateRoom());
        }

        List<Room> roomTable = new List<Room>();
        foreach (var pair in instanceTable)
        {
            var roomProxy = pair.Key;
            var r = pair.Value;
            if (roomProxy.ConnectionTable != null)
            {
                foreach (var kvp in roomProxy.ConnectionTable)
                {
                    r.AddConnection(instanceTable[kvp.Value], kvp.Key, true);
                }
            }

            roomTable.Add(r);
        }

        LevelEditor.ItemRange[] item_range_table = listItemRangeTable.GetComponentsInChildren<ItemRange>();
        // Stays null when the list has no rows, so the level then carries no item table.
        Level.ItemRange[] item_range_array = null;
        if (item_range_table != null && item_range_table.Length > 0)
        {
            item_range_array = new Level.ItemRange[item_range_table.Length];
            for (int i = 0; i < item_range_table.Length; ++i)
            {
                item_range_array[i] = item_range_table[i].GetValue();
            }
        }
        
        return new Level(roomTable, rangeItemsPerRoom.GetRangeAsPoint(), item_range_array);
    }

    /// <summary>
    /// The level editor has no single room to return.
    /// </summary>
    public override Room GetRoomInstance()
    {
        return null;
    }

    public override void Activate(Grid grid)
    {
        levelView.gameObject.SetActive(true);
    }

    /// <summary>
    /// `Destroy` is deferred to the end of the frame, so `RemoveRoom` runs later on proxies already
    /// cleared from the table here.
    /// </summary>
    public override void Deactivate()
    {
        levelView.gameObject.SetActive(false);
        listItemRangeTable.Clear();

        if (roomProxyTable != null)
        {
            foreach (LevelEditor.RoomProxy roomProxy in roomProxyTable)
            {
                GameObject.Destroy(roomProxy.gameObject);
            }

            roomProxyTable.Clear();
        }
    }

    public override string Serialize()
    {
        JSONWriter jsonWriter = new JSONWriter(true);
        jsonWriter.Serialize(GetLevelInstance());

        return jsonWriter.Text;
    }

    public override void Deserialize(string json)
    {
        JSONReader jsonReader = new JSONReader();
        var level = jsonReader.Deserialize<Level>(json);

        // Drops cached techniques so room files are read again.
        RoomTechnique.ClearCache();
        roomProxyTable.Clear();

        // `AddRoom` appends in the same order as `level.RoomTable`, so index j addresses the same
        // room in both lists below.
        foreach (Room r in level.RoomTable)
        {
            AddRoom(RoomTechnique.Load(r.Path, null));
        }

        for (int j = 0; j < level.RoomTable.Count; ++j)
        {
            var room = level.RoomTable[j];
            var roomProxy = roomProxyTable[j];
            if (room.ConnectedRoomTable != null)
            {
                // Neighbours are found by their index in `level.RoomTable`. A link stored on both
                // rooms is added only once: if A has B on RIGHT, then at B the LEFT side is
                // already taken, so `AddConnection` returns.
                foreach(var kvp in room.ConnectedRoomTable)
                {
                    Location location = kvp.Key;
                    RoomProxy to = roomProxyTable[level.RoomTable.IndexOf(kvp.Value)];
                    AddConnection(roomProxy, to, location);
                }
            }
        }

        // ITEMS PER ROOM
        rangeItemsPerRoom.SetRange(level.ItemsPerRoomRange);

        // ITEM-RANGE TABLE
        if (level.ItemRangeTable != null)
        {
            foreach (Level.ItemRange item_range in level.ItemRangeTable)
            {
                var item = AddItemRange();
                item.SetValue(item_range);
            }
        }

        // Positions are not stored in the level, so rooms are laid out again from their links.
        OrderRoomProxyTable();
    }

    private void LoadRoom()
    {
        UI.Dialog.DialogManager.Instance.OpenFileDialog("Open room existing", "Open",
            State.GetValue<string>("load_room_directory"),
            LoadRoomAtPath, null);
    }

    /// <summary>
    /// Remembers the chosen directory so the next dialog opens there.
    /// </summary>
    private void LoadRoomAtPath(string directory, string file_name)
    {
        State.SetValue<string>("load_room_directory", directory);

        AddRoom(RoomTechnique.Load(directory + System.IO.Path.DirectorySeparatorChar + file_name, null));
    }

    /// <summary>
    /// Builds a white panel in the view, labelled with the file name. Its `onDestroy` drops it from
    /// `roomProxyTable`, and a double click opens the room in `SetPieceEditor`.
    /// </summary>
    private void AddRoom(RoomTechnique room_technique)
    {
        // Instantiate the room proxy
        var g = UIComponentFactory.Instance;
        RoomProxy room_proxy = g.InstantiatePanel(levelView).gameObject.AddComponent<RoomProxy>();
        room_proxy.GetComponent<Image>().color = Color.white;
        room_proxy.Room = room_technique;
        room_proxy.name = room_technique.Path;
        room_proxy.onDestroy.AddListener(delegate{RemoveRoom(room_proxy);});
        room_proxy.onClick.AddListener(OnEditRoom);

        var recTransform = (room_proxy.transform as RectTransform);
        UIComponentFactory.Instance.SetAnchor(recTransform, TextAnchor.MiddleCenter, false);
        recTransform.sizeDelta = roomProxySize;

        // Label
        var label = g.InstantiateText(System.IO.Path.GetFileNameWithoutExtension(room_technique.Path).Replace('_', ' '), room_proxy.transform, TextAnchor.MiddleCenter);
        recTransform = label.transform as RectTransform;
        g.Stretch(recTransform, UIComponentStretch.HorizontalAndVertical);
        // Negative size on a stretched rect leaves a 2-unit inset on each side.
        recTransform.sizeDelta = new Vector2(-4.0f, -4.0f); // Padding

        roomProxyTable.Add(room_proxy);
    }

    private void RemoveRoom(RoomProxy room_proxy)
    {
        room_proxy.onDestroy.RemoveListener(delegate{RemoveRoom(room_proxy);});
        roomProxyTable.Remove(room_proxy);
    }

    private void OnEditRoom(string path)
    {
        onChangeView.Invoke(typeof(SetPieceEditor), path);
    }

    /// <summary>
    /// Opens a dialog in which the user picks a side; `OnConnectedRooms` then links the two rooms.
    /// </summary>
    private void ConnectRooms()
    {
        RoomProxy room1 = SelectionManager.Instance.Selection[0].GetComponent<RoomProxy>();
        RoomProxy room2 = SelectionManager.Instance.Selection[1].GetComponent<RoomProxy>();

        var window = UIComponentFactory.Instance.InstantiateWindow(levelView);
        var connectionDialog = window.gameObject.AddComponent<RoomConnectionDialog>();
        connectionDialog.Initialize(room1, room2);
        connectionDialog.AddListener(OnConnectedRooms);
    }

    private void OnConnectedRooms(DialogBase dialog_base)
    {
        var dialog = dialog_base as RoomConnectionDialog;
        AddConnection(dialog.RoomA, dialog.RoomB, dialog.ConnectionLocation);
    }

    /// <summary>
    /// Records the link on both rooms, `location` on `from` and its opposite on `to`, then adds a
    /// line. The method does nothing if either side is already used, which keeps one neighbour per
    /// side and stops `Dictionary.Add` from throwing.
    /// </summary>
    private void AddConnection(RoomProxy from, RoomProxy to, Location location)
    {
        Location opposite = LocationHelper.GetOpposite(location);

        if (from.HasConnection(location) || to.HasConnection(opposite))
        {
            return;
        }

        from.AddRoomConnection(location, to);
        to.AddRoomConnection(opposite, from);

        var connection = (new GameObject()).AddComponent<ConnectionProxy>();
        connection.Initialize(from, to, location);
        connection.transform.SetParent(levelView, false);
        connection.name = "Connection";
    }

    /// <summary>
    /// Destroys any selected room or line. A destroyed room also takes its lines with it through
    /// `onDestroy`.
    /// </summary>
    private void RemoveSelected()
    {
        foreach (ManagedSelectable selectable in SelectionManager.Instance.Selection)
        {
            GameObject.Destroy(selectable.gameObject);
        }

        SelectionManager.Instance.Clear();
    }

    /// <summary>
    /// The minimum height is copied from the factory's button size so the parent's vertical layout
    /// does not squash it.
    /// </summary>
    private Button AddButton(string text, UnityEngine.Events.UnityAction on_click_action)
    {
        Button button = UIComponentFactory.Instance.InstantiateButton(text, null); 
        button.onClick.AddListener(on_click_action);
        var le = button.gameObject.AddComponent<LayoutElement>();
        le.minHeight = button.transform.GetComponent<RectTransform>().sizeDelta.y;
        button.transform.SetParent(transform, false);
        return button;
    }

    private void OnAddItem()
    {
        AddItemRange();
    }

    /// <summary>
    /// Used both by the list's add button and by `Deserialize`, which fills in the returned row.
    /// </summary>
    private ItemRange AddItemRange()
    {
        ItemRange item_range = (new GameObject()).AddComponent<ItemRange>();
        item_range.Item.DropDownParent = transform;
        item_range.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0.0f);
        listItemRangeTable.AddItem(item_range);
        return item_range;
    }

    /// <summary>
    /// Depth-first layout: the first room goes to the origin and each linked room is placed one
    /// step away on the side it was linked. Rooms not reachable from the first room keep their
    /// positions.
    /// </summary>
    private void OrderRoomProxyTable()
    {
        if (roomProxyTable.Count == 0)
        {
            return;
        }

        RoomProxy startRoomProxy = roomProxyTable[0];
        startRoomProxy.transform.localPosition = Vector2.zero;
        List<RoomProxy> positionedRoomProxyTable = new List<RoomProxy>();
        positionedRoomProxyTable.Add(startRoomProxy);
        if (startRoomProxy.ConnectionTable != null)
        {
            foreach (KeyValuePair<Location, RoomProxy> kvp in startRoomProxy.ConnectionTable)
            {
                PositionRoomProxy(kvp.Value, startRoomProxy, LocationHelper.GetOpposite(kvp.Key), positionedRoomProxyTable);
            }
        }
    }

    /// <summary>
    /// `previousRoomLocation` is the side of `room` that faces `previousRoom`. For example, if the
    /// start room has B on RIGHT, the side passed is LEFT, and B lands at x + 60 with the default
    /// size and padding.
    /// </summary>
    private void PositionRoomProxy(RoomProxy room, RoomProxy previousRoom, Location previousRoomLocation, List<RoomProxy> positionedRoomProxyTable)
    {
        Vector2 pos = previousRoom.transform.localPosition;
        switch (previousRoomLocation)
        {
            case Location.TOP:
                pos.y -= roomProxySize.y + padding;
                break;

            case Location.RIGHT:
                pos.x -= roomProxySize.x + padding;
                break;

            case Location.BOTTOM:
                pos.y += roomProxySize.y + padding;
                break;

            case Location.LEFT:
                pos.x += roomProxySize.x + padding;
                break;

            default:
                return;
        }

        room.transform.localPosition = pos;
        positionedRoomProxyTable.Add(room);
        if (room.ConnectionTable != null)
        {
            foreach (KeyValuePair<Location, RoomProxy> kvp in room.ConnectionTable)
            {
                // Rooms already placed are skipped, so cycles in the graph end the recursion
                // instead of looping.
                if (positionedRoomProxyTable.Contains(kvp.Value))
                {
                    continue;
                }
                PositionRoomProxy(kvp.Value, room, LocationHelper.GetOpposite(kvp.Key), positionedRoomProxyTable);
            }
        }
    }

    #endregion // Methods

}
