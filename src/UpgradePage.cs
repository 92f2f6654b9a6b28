/*
 * Offers the player three upgrades, one drawn from the basic list and two from the full list,
 * placed into the slots in random order. Picking one spends a pending level-up, applies the item
 * to the player a frame later and leaves the page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradePage : DialogPage
{
	public ItemList basicUpgrades;
	public ItemList allUpgrades;
	public UpgradePageSlot[] upgradeSlotTable;
	public Text itemDescription;

	private Player player;
	private PlayerData playerData;

	protected override void OnEnable()
	{
		var upgradeTable = new List<Item>();

		player = LevelManager.Instance.Player;
		playerData = player.Data;
		AddUpgrade(upgradeTable, basicUpgrades);
		AddUpgrade(upgradeTable, allUpgrades);
		AddUpgrade(upgradeTable, allUpgrades);

		int upgradeCount = upgradeTable.Count;
		for (int i = 0; i < upgradeCount; ++i)
		{
			// Each slot in turn takes a random remaining item, which shuffles the order.
			// upgradeSlotTable therefore needs at least three entries.
			int index = Random.Range(0, upgradeTable.Count);
			var upgradeSlot = upgradeSlotTable[i];
			upgradeSlot.Initialize(upgradeTable[index], itemDescription);
			upgradeSlot.Submit.AddListener(OnUpgrade);
			upgradeTable.RemoveAt(index);
		}

		firstSelected = upgradeSlotTable[0].gameObject;

		base.OnEnable();
	}

	private void OnUpgrade(Item upgrade)
	{
		playerData.XP.LevelsToUpgrade--;

		StartCoroutine(UpgradeRoutine(upgrade));
	}

	private IEnumerator UpgradeRoutine(Item upgrade)
	{
		// Wait a frame so the button submit animation can play
		yield return null;

		upgrade.Pickup(player, null);
		NextPage(null);
	}

	private void AddUpgrade(List<Item> upgrade_table, ItemList upgrade_list)
	{
		// Items already chosen are passed along when the rarity table is refreshed. One item is
		// then drawn, and if none can be drawn the method throws, so OnEnable stops before filling
		// the slots.
		upgrade_list.UpdateItemRarityTable(player.Data, upgrade_table);

		Item item;
		if (ItemManager.Instance.TryGetItemFromList(player.Data, upgrade_list, out item, null))
		{
			upgrade_table.Add(item);
		}
		else
		{
			throw new System.NotImplementedException("Upgrade list could not be filled up!");
		}
	}
}
