/*
 * Fills the page's scroll view with one collectionItemPrefab copy per ItemManager item each time
 * the page is enabled, and destroys those copies on disable, so the grid is rebuilt from the
 * current item table at every opening.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionPage : DialogPage
{
	public GameObject collectionItemPrefab;
	private List<UIScrollableGridLayoutItem> itemsList;

	protected override void OnEnable()
	{
		base.OnEnable();
		// The vertical scrollbar can't be dragged or selected while the page is shown.
		base.GetComponent<ScrollRect>().verticalScrollbar.interactable = false;
		this.SetItems();
	}

	/// <summary>
	/// One collectionItemPrefab copy per item of the ItemManager, showing its icon, in the scroll
	/// view's content.
	/// </summary>
	private void SetItems()
	{
		ScrollRect scroll_rect = base.GetComponent<ScrollRect>();
		Item[] item_table = ItemManager.Instance.items;
		this.itemsList = new List<UIScrollableGridLayoutItem>(item_table.Length);
		for (int i = 0; i < item_table.Length; i++)
		{
			// Parenting to the content with worldPositionStays false keeps the prefab's local
			// layout values.
			GameObject item_object = UnityEngine.Object.Instantiate(this.collectionItemPrefab, scroll_rect.content, false);
			item_object.GetComponentInChildren<Image>().sprite = item_table[i].icon;
			UIScrollableGridLayoutItem item = item_object.GetComponent<UIScrollableGridLayoutItem>();
			item.scrollRect = scroll_rect;
			// Each item gets its own index, the total count and the shared ScrollRect, so it knows
			// its place among item_table.Length entries.
			item.index = i;
			item.totalItems = item_table.Length;
			this.itemsList.Add(item);
		}
	}

	protected override void OnDisable()
	{
		// itemsList is still null if the page is disabled before it was ever enabled.
		if (this.itemsList != null)
		{
			for (int i = 0; i < this.itemsList.Count; i++)
			{
				UnityEngine.Object.Destroy(this.itemsList[i].gameObject);
			}
		}
		base.OnDisable();
	}
}
