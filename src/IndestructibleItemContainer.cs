/*
 * Base for chests that stay on the grid as indestructible tiles and are opened through a popup
 * instead of being broken. At runtime Initialize records the walkable tiles around the chest and
 * listens for player events. At each turn start, a player on one of those tiles triggers
 * CheckPopupConditions, which subclasses use to show an enabled or disabled popup; stepping away
 * releases it. Confirming calls Open, which spawns items around the chest, switches to the open
 * sprite, unsubscribes and hands the popup back to PickupManager.
 */
using System.Collections.Generic;
using Utility;
using Utility.Serialization;
using I2.Loc;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class IndestructibleItemContainer : TileGridBehaviour
{
    public SpriteRenderer spriteRenderer;
    public ChestSpawner spawner;
    public Sprite openSprite;
    // popup
    public I2ScriptableLocalizationTerm openTerm;
    public I2ScriptableLocalizationTerm conditionTerm;

    [SerializeField]
    [StringSerializableEnum]
    protected StringSerializedItemCategory itemCategory;
    [SerializeField]
    protected string itemList;

    // where to trigger the popup from
    protected List<Point> triggers;

    protected PickupPopup popup;
    protected ILocalizationTerm popupText;

    protected Player player;

    //vars for spawnning items
    public int numberOfItemsToSpawnMin;
    public int numberOfItemsToSpawnMax;
    protected int numberOfItemsToSpawn;

    public SpriteRenderer shinyEffectSprite;

    public UnityEvent OnOpened { get; private set; }

    public override void Initialize(TileGrid tile_grid, Point tile)
    {
        base.Initialize(tile_grid, tile);
        // OnOpened is created here, so listeners can only attach after Initialize.
        OnOpened = new UnityEvent();
        if (LevelManager.Instance.IsRuntime)
        {
            // Triggers are only computed at runtime; otherwise the triggers list stays null.
            triggers = GetAdjacentTiles();
            LevelManager.Instance.PlayerEvent.AddListener(OnPlayerEvent);
        }
    }


    protected override void Start()
    {
        base.Start();
        // Integer Random.Range excludes its upper bound, so the +1 makes the max reachable: min 2
        // and max 4 give 2, 3 or 4.
        numberOfItemsToSpawn = Random.Range(numberOfItemsToSpawnMin,numberOfItemsToSpawnMax+1);
        OverrideTileType(TileType.INDESTRUCTIBLE);
    }

    public override TileType GetTileType()
    {
        return TileType.INDESTRUCTIBLE;
    }   

    /// <summary>
    /// Gives the chest its opened look and detaches it. Clearing OnOpened and removing the
    /// player-event listener means the popup is not raised again for this chest.
    /// </summary>
    public void ToggleOpen()
    {
        if (OnOpened != null)
        {
            OnOpened.RemoveAllListeners();
        }
        LevelManager.Instance.PlayerEvent.RemoveListener(OnPlayerEvent);

        //removes animator and set the spirte
        spriteRenderer.GetComponent<Animator>().enabled = false;
        // The animator is disabled above so the static open sprite set here stays shown.
        spriteRenderer.sprite = openSprite;
        if(shinyEffectSprite != null){
            shinyEffectSprite.enabled = false;
        }
    }

    protected virtual void OnPlayerEvent(PlayerEventType evt, Player player)
    {
        if (evt != PlayerEventType.TURN_START) return;

        // This has to be done this way due to the fact that the player might not be loaded when this class gets initialized
        if (this.player == null)
        {
            this.player = player;
        }
        
        // Condition to show popup
        if (triggers.Contains(player.Tile))
        {
            // Runs on every turn start while the player stands on a trigger tile, so subclasses
            // re-evaluate cost or timer each turn.
            CheckPopupConditions();
        }
        else if (popup != null)
        {
            // The popup is handed back and the reference cleared, so a later visit acquires a
            // fresh one.
            PickupManager.Instance.ReleasePopup(this);
            popup = null;
        }
    }
    
    protected virtual void CheckPopupConditions()
    {}
    
    protected virtual void DisplayPopUp(bool can_open)
    {
        DisplayPopUp(can_open, null);
    }
    
    /// <summary>
    /// A popup is acquired and set up only when none is held. Repeated calls on later turns
    /// therefore keep the first popup, including its text and button state.
    /// </summary>
    protected virtual void DisplayPopUp(bool can_open, string popup_text)
    {
        if (player == null)
        {
            player = LevelManager.Instance.Player;
        }
        if (popup == null)
        {
            popup = PickupManager.Instance.AcquirePopup(this);
            popup.Initialize(player, popup_text, Tile, can_open);
            // Open is virtual, so confirming runs the subclass override and its cost check.
            popup.OnConfirm.AddListener(Open);

            if (can_open)
            {
                popup.EnableButton();
            }
            else
            {
                popup.DisableButton();
            }
        }
    }

    protected virtual void Open()
    {
        // A held popup is required because SpawnItems reads popup.Owner for item rolls.
        if (popup == null)
        {
            return;
        }

        SpawnItems();
        ToggleOpen();
        Room.MainGrid.OnChestSpecialOpened(); // marks ItemChest chests as opened
        PickupManager.Instance.ReleasePopup(this);
        popup = null;
    }

    //Methods to spawn items inside the chest after its opened
    private List<Point> GetAvailableSpawnTiles(int items)
    {
        // Widens the search one ring at a time until more free tiles than items are found,
        // stopping at depth 10. For example, 3 items need at least 4 tiles.
        List<Point> tiles = new List<Point>();
        int depth = 0;

        while (tiles.Count <= 0 || tiles.Count <= items)
        {
            depth++;
            tiles = new List<Point>();
            // Add FLOOR tiles from around the given tile
            tiles = AddSpawnTiles(depth);
            // At depth 10 the player's tile is no longer excluded, so the last attempt may use it.
            tiles = RemoveBlockedSpawnTiles(tiles, depth < 10);
            
            if (depth >= 10)
            {    // safety
                break;
            }
        }

        return tiles;
    }

    private List<Point> AddSpawnTiles(int depth)
    {
        // Both kinds of walkable ground within depth are combined into one candidate list.
        List<Point> tiles = TileHelper.GetTilesOfTypeInNeighborhood(Room, Tile, depth, TileType.FLOOR);
        tiles.AddRange(TileHelper.GetTilesOfTypeInNeighborhood(Room, Tile, depth, TileType.FLOOR_BRIDGE));
        return tiles;
    }

    /// <summary>
    /// Drops the chest's own tile and, when remove_player is set, the player's tile. It relies on
    /// player having been set by OnPlayerEvent or DisplayPopUp.
    /// </summary>
    private List<Point> RemoveBlockedSpawnTiles(List<Point> tiles, bool remove_player)
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i] == Tile)
            {
                tiles.RemoveAt(i);
            }
            if (tiles[i] == player.Tile && remove_player)
            {
                tiles.RemoveAt(i);
            }
        }
        return tiles;
    }
    
    protected virtual void SpawnItems()
    {
        // Candidates are taken without replacement, so items land on distinct tiles. When the list
        // empties it is rebuilt, which allows tiles to be reused.
        List<Point> available_tiles = GetAvailableSpawnTiles(numberOfItemsToSpawn);

        for (int i = 0; i < numberOfItemsToSpawn; i++)
        {
            // Choose Random tile point
            Point tile = available_tiles[Random.Range(0, available_tiles.Count)];
            available_tiles.Remove(tile);
            if (available_tiles.Count == 0)
            {    // safety
                available_tiles = GetAvailableSpawnTiles(numberOfItemsToSpawn);
            }

            Item item;
            // The popup owner's data drives the roll. itemList is tried first and itemCategory is
            // the fallback.
            if (!ItemManager.Instance.TryGetItemFromList(popup.Owner.Data, itemList, out item))
            {
                item = ItemManager.Instance.GetItem(
                    popup.Owner.Data,
                    itemCategory,
                    false
                );
            }

            if (item == null)
            {
                // Ignore this item, as no item with this requirements was found
                Debug.LogWarning("Unable to spawn Item; No items available");
                continue;
            }            

            //sets Gold as a spawner
            if (item.itemType.Value == ItemType.GOLD)
            {
                // Gold amount is 10 to 29, because the integer upper bound is exclusive.
                int power = Random.Range(10, 30);
                GoldSpawner spawner = new GoldSpawner(power, tile);
                spawner.speedHorizontal = 0.5f;
                spawner.Initialize(Room);
                spawner.Spawn(Room, null); // this is a DirectSpawn; Will not check for spawn effects.
                Room.AddSpawner(spawner);
            }
            else if (item.itemType.Value == ItemType.MANA)
            { // Mana Crystal
                // Mana amount is 16 to 34.
                int power = Random.Range(16,35);
                ManaSpawner spawner = new ManaSpawner(power, tile);
                spawner.Initialize(Room);
                spawner.Spawn(Room, null); // this is a DirectSpawn; Will not check for spawn effects.
                Room.AddSpawner(spawner);
            }           
            else
            {
                Pickup pick = ItemManager.Instance.GetItemPickup(item.itemType.Value);
                // The pickup starts on the chest's tile and is popped out to the chosen tile.
                pick.Initialize(Room, Tile);
                pick.Pop(tile, 0.5f, 2.5f);

                PickupSpawner spawner = new PickupSpawner(item.itemType.Value, tile);
                spawner.Initialize(Room, pick);
                Room.AddSpawner(spawner);
            }
        }
        // Fires once after the loop, even if some items were skipped.
        if (OnOpened != null)
        {
            OnOpened.Invoke();
        }
    }
    
    /// <summary>
    /// Scans the 3x3 block centred on the chest, including diagonals. It keeps FLOOR, BRIDGE and
    /// FLOOR_BRIDGE tiles, which become the tiles from which the popup appears.
    /// </summary>
    private List<Point> GetAdjacentTiles()
    {
        Point tile;
        List<Point> tiles = new List<Point>();
        for (int y = -1; y <= 1; y++)
        {
            for (int x = -1; x <= 1; x++)
            {
                tile = new Point(Tile.x + x, Tile.y + y);
                switch (LevelManager.Instance.CurrentRoom.GetTileType(tile))
                {
                    case TileType.FLOOR:
                    case TileType.BRIDGE:
                    case TileType.FLOOR_BRIDGE:
                        tiles.Add(tile);
                        break;
                }
            }
        }
        return tiles;
    }
}
