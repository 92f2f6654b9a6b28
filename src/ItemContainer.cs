/*
 * Breakable container. When disposed, it hides its shadow, spawns one item on its own tile and
 * plays the break sound, then lets the base class dispose it. The item is rolled from itemList
 * using the current player's data, with itemCategory as the fallback. Gold and mana become
 * direct-spawned amount spawners, anything else a pickup spawner, and each is registered with the
 * current room.
 */
using Utility;
using Utility.Audio;
using Utility.Serialization;
using UnityEngine;
using System;

public class ItemContainer : Destructible
{
    [SerializeField]
    [StringSerializableEnum]
    protected StringSerializedItemCategory itemCategory;
    [SerializeField]
    protected string itemList;
    
    public SpriteRenderer shadow;

    public int goldMin = 10;
    public int goldMax = 30;

    public override void Dispose()
    {
        shadow.enabled = false;
        SpawnItem();

        AudioManager.Instance.Play(AudioTrigger.CHEST_BREAK);
        base.Dispose();
    }

    protected void SpawnItem()
    {
        Room room = LevelManager.Instance.CurrentRoom;
        Player player = LevelManager.Instance.Player;
        Item item;
        if (!ItemManager.Instance.TryGetItemFromList(player.Data, itemList, out item))
        {
            item = ItemManager.Instance.GetItem(
                player.Data,
                itemCategory,
                false
            );
        }

        if (item.itemType.Value == ItemType.GOLD)
        { // Gold 
            // Gold here is scaled by the adventure's bonus over goldMin and goldMax.
            int power = AdventureData.Instance.ApplyGoldBonus(goldMin, goldMax);
            GoldSpawner spawner = new GoldSpawner(power, Tile);
            spawner.speedHorizontal = 0.5f;
            spawner.Initialize(room);
            spawner.Spawn(room, null); // this is a DirectSpawn; Will not check for spawn effects.
            room.AddSpawner(spawner);
        }
        else if (item.itemType.Value == ItemType.MANA)
        { // Mana Crystal
            // Integer range, so mana is 16 to 34.
            int power = UnityEngine.Random.Range(16,35);
            ManaSpawner spawner = new ManaSpawner(power, Tile);
            spawner.Initialize(room);
            spawner.Spawn(room, null); // this is a DirectSpawn; Will not check for spawn effects.
            room.AddSpawner(spawner);
        }
        else
        {
            PickupSpawner spawner = new PickupSpawner(item.itemType.Value, Tile);
            spawner.Initialize(room);
            spawner.Spawn(room, null); // this is a DirectSpawn; Will not check for spawn effects.
            room.AddSpawner(spawner);
        }
    }
}
