/*
 * A vertical list widget. Each added UI element is wrapped in a row holding a red remove button
 * and the element. UIList keeps the rows in listItemTable. A row's remove button raises onRemove,
 * which drops the row from the table, and then destroys the row. An optional Add button is made in
 * Awake, and its click event is exposed as onAdd.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(LayoutElement))]
[RequireComponent(typeof(VerticalLayoutGroup))]
public class UIList : UIComponent
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(LayoutElement))]
	[RequireComponent(typeof(HorizontalLayoutGroup))]
	public class UIListItem : UIComponent
	{
		public class OnRemoveEvent : UnityEvent<UIListItem> { }
		
		public UIBehaviour Item { get; private set; }
		
		public OnRemoveEvent onRemove;
		
		private Button btnRemove;
		
		/// <summary>
		/// AddComponent runs Awake at once, so onRemove exists before UIList subscribes to it right
		/// after Initialize.
		/// </summary>
		protected override void Awake ()
		{
			base.Awake ();
			
			onRemove = new OnRemoveEvent ();
			name = "List Item";
		}
		
		protected override void OnDestroy ()
		{
			onRemove.RemoveAllListeners ();
			onRemove = null;
			
			btnRemove.onClick.RemoveAllListeners ();
			btnRemove = null;
			
			base.OnDestroy ();
		}
		
		/// <summary>
		/// The remove button is created first, so it is the row's first child. The wrapped element
		/// is moved in after it, which gives button-then-item order in the horizontal layout. The
		/// row is then placed under the list.
		/// </summary>
		public void Initialize (UIBehaviour component, Transform parent_transform)
		{
			Item = component;
			float button_size = 20f;
			float item_height = ((RectTransform)component.transform).sizeDelta.y;
			HorizontalLayoutGroup group = GetComponent<HorizontalLayoutGroup> ();
			group.childForceExpandHeight = false;
			group.childForceExpandWidth = false;
			
			btnRemove = UIComponentFactory.Instance.InstantiateButton ("X", transform);
			btnRemove.onClick.AddListener (OnRemoveClick);
			
			ColorBlock colors = ColorBlock.defaultColorBlock;
			colors.normalColor = Color.red;
			colors.highlightedColor = Color.red;
			colors.pressedColor = Color.white;
			btnRemove.colors = colors;
			
			RectTransform rctTransform = btnRemove.transform as RectTransform;
			rctTransform.sizeDelta = new Vector2(20, 20);
			
			component.transform.SetParent (transform, false);
			
			transform.SetParent (parent_transform, false);
			
			// The button keeps a fixed 20-unit width, while the item gets the largest flexible
			// width, so the item takes all the spare row space.
			LayoutElement element = AddLayoutElement (btnRemove.gameObject, button_size);
			element.minWidth = button_size;
			element.flexibleWidth = 0;
			
			element = AddLayoutElement (component.gameObject, item_height);
			element.flexibleWidth = float.MaxValue;
			
			gameObject.AddComponent<LayoutElement> ();
		}
		
		/// <summary>
		/// Looks for T on the wrapped element's own GameObject. Returns false when there is no item
		/// or no such component.
		/// </summary>
		public bool TryGetComponentFromItem<T>(out T component) where T : Component
		{
			if (Item != null) {
				component = Item.GetComponent<T> ();
				return component != null;
			} else {
				component = null;
				return false;
			}
		}
		
		private LayoutElement AddLayoutElement (GameObject go, float min_height)
		{
			LayoutElement element = go.GetComponent<LayoutElement> ();
			if (element == null) {
				element = go.AddComponent<LayoutElement> ();
			}
			element.minHeight = min_height;
			element.flexibleHeight = 0;
			return element;
		}
		
		private void OnRemoveClick ()
		{
			if (onRemove != null) {
				onRemove.Invoke (this);
			}
			// Listeners run before the destroy, so the list removes this row from its table while
			// the row still exists.
			Destroy (gameObject);
		}
	}
	
	private System.Collections.Generic.List<UIListItem> listItemTable;
	
	private Button buttonAdd;
	
	public bool itSpawnsAddButton = true;
	
	public System.Collections.Generic.List<UIListItem> ItemTable { get { return listItemTable; } }
	
	public bool IsEmpty { get { return ItemTable == null || ItemTable.Count == 0; } }
	
	public Button.ButtonClickedEvent onAdd { get { return buttonAdd.onClick; } }
	
	protected override void Awake ()
	{
		base.Awake ();
		if (itSpawnsAddButton) {
			buttonAdd = UIComponentFactory.Instance.InstantiateButton ("Add", transform);
		}
		name = "List";
	}
	
	protected override void Start ()
	{
		base.Start ();
		VerticalLayoutGroup group = GetComponent<VerticalLayoutGroup> ();
		group.childForceExpandHeight = false;
		if (itSpawnsAddButton) {
			UIHelper.AddVerticalLayoutElement (buttonAdd.gameObject);
		}
	}
	
	/// <summary>
	/// Each row is a new GameObject initialized under this list. Its removal is wired to
	/// OnRemoveListItem so the table stays in step with the hierarchy.
	/// </summary>
	public void AddItem (UIBehaviour item)
	{
		if (listItemTable == null) {
			listItemTable = new System.Collections.Generic.List<UIListItem> ();
		}
		UIListItem listItem = new GameObject ().AddComponent<UIListItem> ();
		
		listItem.Initialize (item, transform);
		listItem.onRemove.AddListener (OnRemoveListItem);
		
		listItemTable.Add (listItem);
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so the rows stay in the hierarchy until then,
	/// even though the table is emptied at once.
	/// </summary>
	public void Clear ()
	{
		if (listItemTable != null) {
			for (int i = 0; i < listItemTable.Count; i++) {
				UIListItem uiListItem = listItemTable [i];
				Destroy (uiListItem.gameObject);
			}
			listItemTable.Clear ();
		}
	}
	
	private void OnRemoveListItem (UIListItem sender)
	{
		listItemTable.Remove (sender);
	}
}
