using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A storey that sells items. Each PICKUP_SPAWN tile is a slot, taken in row order from left to
/// right; the slots draw from ItemManager's bronze, silver and gold lists in turn, never twice the
/// same item type. The player buys a slot's item standing on the tile below it (in front of the
/// counter) and holding Interact, when the gold covers its price.
/// </summary>
[Serializable]
public class ShopStorey : Storey
{
    /// <summary>
    /// Prefab of the price prompt shown above the item the player stands in front of.
    /// </summary>
    public const string ITEM_INFORMATION_PATH = "UI/ShopItemInformation";

    private static readonly ItemCategory[] SLOT_CATEGORY_TABLE = { ItemCategory.Bronze, ItemCategory.Silver, ItemCategory.Gold };

    [NonSerialized]
    private List<Point> slotTable;

    [NonSerialized]
    private Item[] stockTable;

    [NonSerialized]
    private int[] priceTable;

    [NonSerialized]
    private Pickup[] displayTable;

    [NonSerialized]
    private ShopItemInformation[] informationTable;

    [NonSerialized]
    private int activeSlot = -1;

    [NonSerialized]
    private Player customer;

    [NonSerialized]
    private bool itBlocksTheBomb;

    public ShopStorey()
    {
    }

    public ShopStorey(TileType[] tile_type_table, int width, int height) : base(tile_type_table, width, height)
    {
    }

    /// <summary>
    /// The item of each slot, null once sold.
    /// </summary>
    public Item[] StockTable { get { return stockTable; } }

    /// <summary>
    /// Places the tileset's shop interior, draws the stock and shows each item on its slot.
    /// </summary>
    public override void Instantiate()
    {
        base.Instantiate();

        BuildingTileset tileset = BuildingFactory.Instance.Tileset;

        if (tileset != null && tileset.shopInterior != null)
        {
            Object.Instantiate(tileset.shopInterior, root.transform);
        }

        slotTable = new List<Point>();

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                if (GetTileType(x, y) == TileType.PICKUP_SPAWN)
                {
                    slotTable.Add(new Point(x, y));
                }
            }
        }

        stockTable = new Item[slotTable.Count];
        priceTable = new int[slotTable.Count];
        displayTable = new Pickup[slotTable.Count];
        informationTable = new ShopItemInformation[slotTable.Count];
        activeSlot = -1;

        // The editor shows the storey without playing it (no run, no stock).
        if (ItemManager.Instance == null || !LevelManager.Instance.IsRuntime)
        {
            return;
        }

        // The shop is an adventure building, and the adventure's first player is the one whose
        // holdings the lists leave out.
        PlayerData player_data = AdventureData.Instance.GetPlayerData(Player.ID.P1);
        List<Item> excluded_item_table = new List<Item>();

        for (int slot = 0; slot < slotTable.Count; slot++)
        {
            Item item = ItemManager.Instance.GetItem(player_data, SLOT_CATEGORY_TABLE[slot % SLOT_CATEGORY_TABLE.Length], true, excluded_item_table);

            if (item == null)
            {
                continue;
            }

            excluded_item_table.Add(item);
            stockTable[slot] = item;
            priceTable[slot] = item.GetPrice(null);

            if (item.pickupPrefab != null)
            {
                Pickup pickup = Object.Instantiate(item.pickupPrefab, root.transform);
                // Given its room and tile here, so that its Start doesn't place it again at its
                // room tile taken as a position local to the storey.
                pickup.Initialize(LevelManager.Instance.CurrentRoom, origin + slotTable[slot]);
                pickup.transform.localPosition = new Vector3(slotTable[slot].x, 0.0f, slotTable[slot].y);
                pickup.itIsInShop = true;
                // Collision stays off, so the item is bought, not picked up by walking into it.
                pickup.SetItem(item, item is EquipableItem ? ((EquipableItem)item).max : 1, null);
                displayTable[slot] = pickup;
            }
        }
    }

    /// <summary>
    /// Shows the price prompt of the slot the player stands in front of, and hides the one left.
    /// </summary>
    public override void Update(Player player)
    {
        base.Update(player);

        if (slotTable == null)
        {
            return;
        }

        Point tile = player.Tile - origin;
        int slot = slotTable.FindIndex(slot_tile => slot_tile.x == tile.x && slot_tile.y - 1 == tile.y);

        if (slot >= 0 && stockTable[slot] == null)
        {
            slot = -1;
        }

        // The prompt takes the bomb key: the bomb is off while one stands, and back once none does.
        if (itBlocksTheBomb != slot >= 0)
        {
            itBlocksTheBomb = slot >= 0;
            player.TogglePlayerAction(Player.InputFlags.Bomb, !itBlocksTheBomb);
        }

        if (slot == activeSlot)
        {
            return;
        }

        if (activeSlot >= 0 && informationTable[activeSlot] != null)
        {
            informationTable[activeSlot].gameObject.SetActive(false);
        }

        activeSlot = slot;
        customer = player;

        if (slot < 0)
        {
            return;
        }

        if (informationTable[slot] == null)
        {
            ShopItemInformation prefab = Resources.Load<ShopItemInformation>(ITEM_INFORMATION_PATH);

            if (prefab == null)
            {
                return;
            }

            informationTable[slot] = Object.Instantiate(prefab, root.transform);
            informationTable[slot].transform.localPosition = new Vector3(slotTable[slot].x, 1.0f, slotTable[slot].y);
        }

        Item item = stockTable[slot];
        string label = item.Name != null ? item.Name.Localize() : null;

        informationTable[slot].gameObject.SetActive(true);
        informationTable[slot].initialize(ShopItemInformation.Resource.Gold, () => Buy(slot), priceTable[slot], label);
    }

    /// <summary>
    /// The item goes to the customer and its price comes off the gold; an item the customer
    /// refuses stays in stock and costs nothing.
    /// </summary>
    private void Buy(int slot)
    {
        Item item = stockTable[slot];

        // The prompt destroys itself after this call; the bomb key lays bombs again from the next frame.
        informationTable[slot] = null;
        activeSlot = -1;
        itBlocksTheBomb = false;
        GameManager.StartCoroutine(GiveTheBombBack(customer));

        // The item is handed over whole; the shown pickup is only for display.
        if (item == null || !item.Pickup(customer, null))
        {
            return;
        }

        AdventureData.Instance.Gold.Value -= priceTable[slot];

        stockTable[slot] = null;

        if (displayTable[slot] != null)
        {
            Object.Destroy(displayTable[slot].gameObject);
            displayTable[slot] = null;
        }
    }

    private static IEnumerator GiveTheBombBack(Player player)
    {
        yield return null;

        player.TogglePlayerAction(Player.InputFlags.Bomb, true);
    }
}
