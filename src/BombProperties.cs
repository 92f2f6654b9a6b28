using UnityEngine;
using UnityEngine.Events;
using Utility.Audio;

/// <summary>
/// Container for Bomb Item, holding only one item.
/// </summary>
public class BombProperties : PropertyGroup, IItemProperty {

	private IPropertyEventDispatcher eventDipatcher;

	/// <summary>
	/// Gets the item.
	/// </summary>
	/// <value>The item.</value>
	public ActiveItem Item{get; private set;}
	/// <summary>
	/// Gets the bomb maximum property
	/// </summary>
	public Property BombMaximum{ get; private set; }
	/// <summary>
	/// Gets the bomb available. This is the current count of bombs available to this player. Cannot go beyond BombMaximum
	/// </summary>
	public CappedProperty BombAvailable { get; private set; }
	/// <summary>
	/// Gets the bomb flame count
	/// </summary>
	public Property FlameCount { get; private set; }
	/// <summary>
	/// Gets the bomb timer
	/// </summary>
	public CappedProperty Timer { get; private set; }

	public bool IsEmpty{
		get{
			return Item == null;
		}
	}

	public FuseType FuseType {
		get;
		private set;
	}

	public BombProperties(IPropertyEventDispatcher event_dispatcher, int bomb_maximum, int flame_count){
		eventDipatcher = event_dispatcher;
		BombMaximum = new Property (PropertyType.BOMB_MAXIMUM, event_dispatcher, bomb_maximum);
		// BombAvailable takes BombMaximum as its cap.
		BombAvailable = new CappedProperty (PropertyType.BOMB_AVAILABLE, event_dispatcher, BombMaximum);
		FlameCount = new Property (PropertyType.BOMB_FLAME_COUNT, event_dispatcher, flame_count);

		// Timer is capped at 64 and starts at 8.
		Timer = new CappedProperty (PropertyType.BOMB_TIMER, event_dispatcher, 64);
		Timer.Value = 8;

		AddProperty (BombMaximum);
		AddProperty (BombAvailable);
		AddProperty (FlameCount);
		AddProperty (Timer);
	}

	/// <summary>
	/// Equips the item
	/// </summary>
	/// <returns><c>true</c>, if item was equiped, <c>false</c> otherwise.</returns>
	/// <param name="player_data">Player data</param>
	/// <param name="item">Item</param>
	/// <param name="previous_item">Previous item.</param>
	public bool Equip(PlayerData player_data, EquipableItem item, int count, out EquipableItem previous_item){
		// The new item's Equip gets the currently held item before anything is replaced. If it
		// refuses, nothing changes and previous_item is null.
		if (item.itemClass == ItemClass.Bomb && item.Equip(player_data, Item, 0)){
			//Bombs change
			Bombs bomb = item as Bombs;
			previous_item = Item;
			if (previous_item != null){
				previous_item.Unequip();
			}
			Item = item as ActiveItem;
			if (bomb != null){
				FuseType = bomb.Fuse;
			}else{
				FuseType = FuseType.DEFAULT;
			}
			// The pickup sound plays only when replacing, not on the first equip.
			if (previous_item != null){
				AudioManager.Instance.Play (AudioTrigger.PICKUP_WEAPON);
			}
			
			eventDipatcher.OnItemChanged(Item, BombMaximum.Value);
			return true;
		}
		previous_item = null;
		return false;
	}

	public bool Use(Player player){
		// A bomb is only consumed when the item reports a successful use.
		if (BombAvailable > 0 && Item.Use(player)){
			BombAvailable.Value --;
			return true;
		}
		return false;
	}

	public override bool IncreaseValue (PropertyType property_type, int amount)
	{
		bool result = base.IncreaseValue (property_type, amount);
		if (result){
			// Raising the maximum raises availability by the same amount, e.g. max 2 with 1
			// available plus 1 gives max 3 with 2 available.
			if (property_type == PropertyType.BOMB_MAXIMUM){
				BombAvailable.IncreaseValue(PropertyType.BOMB_AVAILABLE, amount);
			}
		}
		return result;
	}

	public override bool DecreaseValue (PropertyType property_type, int amount)
	{
		bool result = false;

		// Only BOMB_MAXIMUM and BOMB_FLAME_COUNT can decrease here, and never below 1. At 1 the
		// call is ignored and returns false, as do other types.
		if (property_type == PropertyType.BOMB_MAXIMUM && BombMaximum.Value > 1){
			result = base.DecreaseValue (property_type, amount);
			if (result && BombMaximum.Value < 1){
				BombMaximum.Value = 1;
			}
			if (result){
				BombAvailable.DecreaseValue (PropertyType.BOMB_AVAILABLE, amount);
			}
		}
		if (property_type == PropertyType.BOMB_FLAME_COUNT && FlameCount.Value > 1){
			result = base.DecreaseValue (property_type, amount);
			if (result && FlameCount.Value < 1){
				FlameCount.Value = 1;
			}
		}
		return result;
	}

	/// <summary>
	/// Determines if this instance holds the specified item type.
	/// </summary>
	/// <returns><c>true</c> if this instance holds the specified item type; otherwise, <c>false</c>.</returns>
	/// <param name="item_type">Item type.</param>
	public bool ItHoldsItem(ItemType item_type){
		return Item != null && Item.Type == item_type;
	}

	/// <summary>
	/// Call when exiting the current room
	/// </summary>
	public void OnExitRoom(){
		// Bombs refill to the maximum on leaving a room.
		BombAvailable.Value = BombMaximum.Value;
	}

	/// Reset all properties
	public override void Reset ()
	{
		base.Reset ();
		Item = null;
		shorterFuse = false;
		longerFuse = false;
		FuseType = FuseType.DEFAULT;
	}

	//Temporary flags for setting fuse type via properties
	public bool shorterFuse = false;
	public bool longerFuse = false;
}
