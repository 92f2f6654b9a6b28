/*
 * A drop-down menu bar. Each named menu gets a button on the bar, and its entries are stored by
 * menu name. Clicking a menu button fills one shared popup panel with that menu's entries and
 * places it under the button. While the popup is shown, hovering over another menu button switches
 * to that menu. Any mouse press starts a short delayed close, which is cancelled if a menu opens
 * before the delay ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(HorizontalLayoutGroup))]
public class UIMenuBar : MonoBehaviour
{
	private struct MenuItem
	{
		public string name;
		public UnityEngine.Events.UnityAction action;
		
		public MenuItem (string name, UnityEngine.Events.UnityAction action)
		{
			this.name = name;
			this.action = action;
		}
	}
	
	/// <summary>
	/// Maps each menu name to its entries in the order they were added; AddMenu creates the list
	/// once per name.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<MenuItem>> menuItemTable;
	
	private RectTransform menu;
	private bool closeMenu;
	private float minimum_menu_width = 100f;
	
	public void Update ()
	{
		// Clicks on menu buttons also start this close; the button's own click handler reopens the
		// popup and clears closeMenu.
		if (Input.GetMouseButtonDown (0) || Input.GetMouseButtonDown (1)) {
			StartCoroutine (CloseMenu ());
		}
	}
	
	public void AddMenu (string name)
	{
		if (menuItemTable == null) {
			menuItemTable = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<MenuItem>> ();
		}
		// Repeated names are ignored, so AddMenuItem can call this for every entry.
		if (!menuItemTable.ContainsKey (name)) {
			Button menu_button = CreateItem (name);
			
			menu_button.onClick.AddListener (() => {
				OpenMenu (menu_button, name);
			});
			
			// The button is 5 units wider than the measured text, which already includes a 10-unit
			// margin, and 20 units tall.
			float width = UIHelper.CalculateTextWidth (menu_button.GetComponentInChildren<Text> ()) + 5;
			RectTransform menu_button_transform = menu_button.transform as RectTransform;
			menu_button_transform.sizeDelta = new Vector2 (width, 20);
			menu_button_transform.pivot = UIHelper.GetPivot (TextAnchor.UpperLeft);
			
			LayoutElement layout_element = menu_button.gameObject.AddComponent<LayoutElement> ();
			layout_element.minWidth = width;
			layout_element.flexibleWidth = 0;
			
			EventTriggerExtended event_trigger = menu_button.gameObject.AddComponent<EventTriggerExtended> ();
			// Hovering only switches menus when the popup is already active, as
			// OnMenuButtonPointerEnter checks.
			event_trigger.AddEntry (EventTriggerType.PointerEnter, (a) => {
				OnMenuButtonPointerEnter (menu_button, name);
			});
			
			menuItemTable.Add (name, new System.Collections.Generic.List<MenuItem> ());
		}
	}
	
	public void AddMenuItem (string menu_name, string item_name, UnityEngine.Events.UnityAction action)
	{
		this.AddMenu (menu_name);
		menuItemTable [menu_name].Add (new MenuItem (item_name, action));
	}
	
	private Button CreateItem (string text)
	{
		Button result = UIComponentFactory.Instance.InstantiateButton (text, transform);
		result.colors = UIComponentFactory.Instance.GetSelectableColorBlock ();
		result.GetComponent<Image> ().sprite = null;
		return result;
	}
	
	private void OnMenuButtonPointerEnter (Button sender, string menu_name)
	{
		if (menu != null && menu.gameObject.activeSelf) {
			OpenMenu (sender, menu_name);
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject (sender.gameObject);
		}
	}
	
	private void OpenMenu (Button sender, string menu_name)
	{
		if (menu == null) {
			CreateMenu ();
		} else {
			menu.gameObject.SetActive (true);
		}
		UpdateMenu (menuItemTable [menu_name]);
		RectTransform sender_transform = sender.transform as RectTransform;
		Vector2 local_position = sender_transform.anchoredPosition;
		// The popup moves down from the button by the popup height times (1 - pivot.y) plus the
		// button height times pivot.y. With the top-left pivot (y = 1), a 20-tall button at y 0
		// puts the popup's top at y -20, just below the button.
		local_position.y -= menu.sizeDelta.y * (1f - (sender_transform.pivot.y)) + sender_transform.sizeDelta.y * sender_transform.pivot.y;
		// Reparenting to the bar's parent keeps the popup out of the bar's horizontal layout.
		// Copying the button's anchors and pivot makes the offset count in the same way.
		menu.SetParent (transform.parent, false);
		menu.anchorMin = sender_transform.anchorMin;
		menu.anchorMax = sender_transform.anchorMax;
		menu.pivot = sender_transform.pivot;
		menu.anchoredPosition = local_position;
		closeMenu = false;
	}
	
	private System.Collections.IEnumerator CloseMenu ()
	{
		if (menu != null) {
			// OpenMenu clears this flag, so opening any menu during the 0.15-second wait keeps the
			// popup visible.
			closeMenu = true;
			yield return new WaitForSeconds (0.15f);
			if (closeMenu) {
				menu.gameObject.SetActive (false);
			}
		}
		yield return null;
	}
	
	private void CreateMenu ()
	{
		var go = new GameObject ();
		go.name = "Menu";
		go.AddComponent<Image> ();
		go.AddComponent<VerticalLayoutGroup> ();
		menu = go.transform as RectTransform;
		// Starts at zero size; UpdateMenu sets the real size before the popup is positioned.
		menu.sizeDelta = new Vector2 (0f, 0f);
		
		menu.SetParent (transform, false);
	}
	
	/// <summary>
	/// Reuses popup buttons by index and creates new ones only when this menu has more entries than
	/// ever shown before. Each button's listeners are replaced so it runs only the current entry's
	/// action. Width is the widest text plus 25, but at least minimum_menu_width, and height is the
	/// sum of the button heights. For example, texts measuring 60 and 90 give a width of 115.
	/// </summary>
	private void UpdateMenu (System.Collections.Generic.List<MenuItem> menu_item_table)
	{
		int i = 0;
		float width = 0f;
		float height = 0f;
		
		for (; i < menu_item_table.Count; i++) {
			MenuItem menu_item = menu_item_table [i];
			Button button;
			RectTransform button_transform;
			if (i < menu.childCount) {
				button_transform = menu.GetChild (i) as RectTransform;
				button = button_transform.GetComponent<Button> ();
				if (!button_transform.gameObject.activeSelf) {
					button_transform.gameObject.SetActive (true);
				}
			} else {
				button = UIComponentFactory.Instance.InstantiateItem (menu_item.name, menu);
				button_transform = button.transform as RectTransform;
			}
			button.onClick.RemoveAllListeners ();
			button.onClick.AddListener (menu_item.action);
			
			var text = button_transform.GetComponentInChildren<Text> ();
			text.text = menu_item.name;
			float w = UIHelper.CalculateTextWidth (text);
			if (width < w) {
				width = w;
			}
			height += button_transform.sizeDelta.y;
		}
		width = Mathf.Max (width + 25, minimum_menu_width);
		// Hides buttons that are not being used.
		for (; i < menu.childCount; i++) {
			menu.GetChild (i).gameObject.SetActive (false);
		}
		(menu.transform as RectTransform).sizeDelta = new Vector2 (width, height);
	}
}
