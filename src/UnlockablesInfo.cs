/*
 * Lists the profile's unlocked achievements as icons in two groups, loadout and regular. Start
 * splits the session's unlocked list by type. Each group then either fills its list with copies of
 * the icon prefab or, when the group is empty, hides its header and list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockablesInfo : MonoBehaviour
{
	public GameObject regularItemHeader;
	public GameObject regularItemList;
	public GameObject loadoutItemHeader;
	public GameObject loadoutItemList;
	public Image unlockedItemPrefab;
	
	private void Start ()
	{
		// Loadout items and regular items are listed under their own headers.
		var unlocked_table = GALNOTIA.Session.Session.Profile.Achievements.UnlockedAchievements;
		// The two predicates are exact opposites, so every unlocked achievement lands in exactly
		// one group.
		ShowRegularItems (unlocked_table.FindAll (achievement => !(achievement is LoadoutAchievement)));
		ShowLoadoutItems (unlocked_table.FindAll (achievement => achievement is LoadoutAchievement));
	}
	
	private bool ShowRegularItems (List<AchievementBase> unlocked_item_table)
	{
		if (unlocked_item_table == null || unlocked_item_table.Count == 0) {
			regularItemHeader.SetActive (false);
			regularItemList.SetActive (false);
			return false;
		}
		
		ShowUnlockedItems (unlocked_item_table, regularItemList.transform);
		return true;
	}
	
	private bool ShowLoadoutItems (List<AchievementBase> unlocked_loadout_item_table)
	{
		if (unlocked_loadout_item_table == null || unlocked_loadout_item_table.Count == 0) {
			loadoutItemHeader.SetActive (false);
			loadoutItemList.SetActive (false);
			return false;
		}
		
		ShowUnlockedItems (unlocked_loadout_item_table, loadoutItemList.transform);
		return true;
	}
	
	private void ShowUnlockedItems (List<AchievementBase> unlocked_item_table, Transform container)
	{
		foreach (var item in unlocked_item_table) {
			// Each copy gets its icon and is parented without keeping its world position, so it
			// takes the container's local layout. It is activated explicitly so the copy shows
			// even if the prefab is inactive.
			var itm = Object.Instantiate<Image> (unlockedItemPrefab);
			itm.sprite = item.Icon;
			itm.transform.SetParent (container, false);
			itm.gameObject.SetActive (true);
		}
	}
}
