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
		// The page needs a ScrollRect with a vertical scrollbar; the scrollbar is made
		// non-interactive on every enable.
		base.GetComponent<ScrollRect>().verticalScrollbar.interactable = false;
		this.SetItems();
	}

	private void SetItems()
	{
	}

	/// <summary>
	/// On disable, destroys any item objects in itemsList; a null list is skipped.
	/// </summary>
	protected override void OnDisable()
	{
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
