using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// Container for player in-game data, including properties and items
/// </summary>
public class PlayerData : PropertyGroup, IPropertyEventDispatcher{

	//Event
	public PropertyModifierEvent PropertyModifierEvent { get; private set; }
	///Detection of property change
	public PropertyChangedEvent PropertyChanged { get; private set; }
	///Detection of item change
	public ItemChangedEvent ItemChanged { get; private set; }

	/// <summary>
	/// Gets the owner's Player ID.
	/// </summary>
	/// <value>The owner ID.</value>
	public Player.ID OwnerId { get; private set; }

	/// <summary>
	/// Gets the speed property
	/// </summary>
	/// <value>The speed.</value>
	public SpeedProperty Speed { get; private set; }

	/// <summary>
	/// Gets the damage property
	/// </summary>
	/// <value>The damage.</value>
	public Property Damage { get; private set; }

	/// <summary>
	/// Gets the property for handling health
	/// </summary>
	/// <value>The health properties.</value>
	public HealthProperty HealthProperties{ get; private set; }
	/// <summary>
	/// Gets the score property.
	/// </summary>
	/// <value>The score.</value>
	public Property Score {get; private set;}

	/// <summary>
	/// Gets the player's XP property
	/// </summary>
	/// <value>The XP property</value>
	public XpProperty XP { get; private set; }

	/// <summary>
	/// Chance bullet will get avoided
	/// </summary>
	public ChanceProperty BulletAvoidance { get; private set; }

	/// <summary>
	/// Chance player will avoid taking damage
	/// </summary>
	public ChanceProperty FlameAvoidance { get; private set; }

	/// <summary>
	/// Gets the player's luck property
	/// </summary>
	public CappedProperty Luck { get; private set; }

	/// <summary>
	/// Gets the player's bomb related property
	/// </summary>
	public BombProperties Bomb { get; private set; }

	/// <summary>
	/// Gets a group of other properties
	/// </summary>
	public SpecialProperties Special { get; private set; }

	/// <summary>
	/// Holds all consumable items. They are to be used immendiately. Property type is stored for effect event animations
	/// </summary>
	public ConsumableProperty Consumable { get; private set; }

	/// <summary>
	/// Holds all current activatable ability items
	/// </summary>
	public AbilityStack Ability { get; private set; }

	/// <summary>
	/// Holds all current passive items
	/// </summary>
	public PassiveStack Passive { get; private set; }

	/// <summary>
	/// Gets the bullet property
	/// </summary>
	public BulletProperty Bullets { get; private set; }

	/// <summary>
	/// List of items to be saved at the end of a successful run
	/// </summary>
	public List<Item> PickupList;

	private List<IItemProperty> itemPropertyTable;

	private Player owner;

	/// <summary>
	/// Construction goes through Reset, which builds the properties on the first call and then
	/// applies the loadout, so GameManager must already exist.
	/// </summary>
	public PlayerData(Player.ID owner_id){
		OwnerId = owner_id;
		Reset ();
	}

	public bool TryGetPropertyOfType<T>(PropertyType property_type, out T result) where T : IProperty{
		IProperty found_property;
		if (TryGetProperty (property_type, out found_property)){
			// Exact type match only. A property whose runtime type derives from T is not returned.
			if (found_property.GetType () == typeof(T)) {
				result = (T)found_property;
				return true;
			}
		}
		result = default(T);
		return false;
	}

	public bool OnItemPickup(Pickup pickup){
		return false;
	}

	public void UpdatePickupList(Pickup pickup){
		PickupList.Add (pickup.item);
	}

	#region Item Properties
	public override bool IncreaseValue (PropertyType property_type, int amount)
	{
		// XP gains are dropped while the owner is dead or cannot be found.
		if (property_type == PropertyType.XP && !OwnerIsAlive()) {
			return false;
		}
		///Item pickups have a local task
		if (Passive.IncreaseValue(this, property_type, ref amount)){
			return base.IncreaseValue (property_type, amount);
		}
		return false;
	}

	public override bool DecreaseValue (PropertyType property_type, int amount)
	{
		if (Passive.DecreaseValue(this, property_type, ref amount)){
			return base.DecreaseValue (property_type, amount);
		}
		return false;
	}

	public override bool SetValue (PropertyType property_type, int value)
	{
		if (Passive.SetValue(this, property_type, ref value)){
			return base.SetValue (property_type, value);
		}
		return false;
	}
	#endregion

	/// <summary>
	/// Equips the item of the corresponding item class.
	/// </summary>
	/// <returns><c>true</c>, if item was equipped, <c>false</c> otherwise.</returns>
	/// <param name="item">Item.</param>
	/// <param name="amount">Amount of item, passed to the item behaviour manager</param>
	/// <param name="previously_equiped">Previously equiped item.</param>
	public bool EquipItem(EquipableItem item, int amount, out EquipableItem previously_equiped){
		// Holders are tried in the order Bomb, Special, Consumable, Ability, Passive, and the
		// first that accepts wins.
		foreach (var item_property in itemPropertyTable){
			if (item_property.Equip (this, item, amount, out previously_equiped)){
				return true;
			}
		}
		previously_equiped = null;
		return false;
	}

	/// <summary>
	/// Equips the item of the corresponding item class.
	/// </summary>
	/// <returns><c>true</c>, if item was equipped, <c>false</c> otherwise.</returns>
	/// <param name="item">Item.</param>
	/// <param name="count">Amount, passed to Item Behaviour Manager.</param>
	public bool EquipItem(EquipableItem item, int count){
		EquipableItem equipped;
		return EquipItem (item, count, out equipped);
	}

	/// <summary>
	/// Initialize data
	/// </summary>
	public void Initialize(){
		//Event:
		PropertyModifierEvent = new PropertyModifierEvent ();
		PropertyChanged = new PropertyChangedEvent ();
		ItemChanged = new ItemChangedEvent ();

		Speed = new SpeedProperty (PropertyType.SPEED, this, 5, 0);
		Damage = new Property(PropertyType.DAMAGE, this, 1);
		HealthProperties = new HealthProperty(this, 3);
		Score = new Property (PropertyType.SCORE, this, 0);
		XP = new XpProperty(this);
		BulletAvoidance = new ChanceProperty (PropertyType.BULLET_AVOIDANCE, this, 5, 0, this);
		FlameAvoidance = new ChanceProperty (PropertyType.FLAME_AVOIDANCE, this, 5, 0, this);
		Luck = new CappedProperty (PropertyType.LUCK, this, 5, 0);
		Bomb = new BombProperties (this, 1, 1);
		Special = new SpecialProperties (this);
		Consumable = new ConsumableProperty (this);
		Ability = new AbilityStack (this);
		Passive = new PassiveStack (this);
		Bullets = new BulletProperty (this);

		// Consumable, Ability and Passive are not added as properties, so base.Reset does not
		// reach them and Reset resets them itself.
		AddProperty(XP);
		AddProperty(Speed);
		AddProperty(Damage);
		AddProperty(HealthProperties);
		AddProperty(Score);
		AddProperty (Bomb);
		AddProperty (Special);
		AddProperty (BulletAvoidance);
		AddProperty (FlameAvoidance);
		AddProperty (Luck);
		AddProperty (Bullets);
		itemPropertyTable = new List<IItemProperty> ();
		itemPropertyTable.Add (Bomb);
		itemPropertyTable.Add (Special);
		itemPropertyTable.Add (Consumable);
		itemPropertyTable.Add (Ability);
		itemPropertyTable.Add (Passive);

		PickupList = new List<Item> ();
	}

	/// <summary>
	/// Reset all current properties
	/// </summary>
	public override void Reset(){
		// A null propertyTable means the first run. Later resets keep the same event objects but
		// remove their listeners.
		if (propertyTable == null){
			Initialize ();
		}else{
			PropertyModifierEvent.RemoveAllListeners ();
			PropertyChanged.RemoveAllListeners ();
			ItemChanged.RemoveAllListeners ();
			
			base.Reset();

			Consumable.Reset ();
			Ability.Reset ();
			Passive.Reset ();
			Bomb.Reset ();

			PickupList = new List<Item> ();
		}
		// The loadout is reapplied on every reset, including the first.
		SetLoadout ();
	}

	#region Event Handling
	public void OnPropertyChanged (PropertyType type, int original_value, int current_value)
	{
		if (PropertyChanged != null) {
			PropertyChanged.Invoke (type, original_value, current_value);
		}
	}

	public void OnItemChanged(Item item, int amount){
		OnItemChanged (item.itemClass, item, amount);
	}

	public void OnItemChanged(ItemClass item_class, Item item, int amount){
		if (ItemChanged != null){
			ItemChanged.Invoke (item_class, item, amount);
		}
	}
	#endregion

	/// <summary>
	/// Set loadout of choosen items for Story mode.
	/// </summary>
	public void SetLoadout(){
		// Every player holds the regular bomb from the start; a bomb of the loadout replaces it.
		EquipItem (ItemManager.Instance.GetItem (ItemType.BOMB) as EquipableItem, 1);
		if (GameManager.Instance.GameType == GameType.Adventure) {
			///Equip the chosen story mode loadout
			foreach (ItemType item_type in GameManager.Profile.Run.Loadout){
				Item item = ItemManager.Instance.GetItem (item_type);
				EquipableItem equipable_item = item as EquipableItem;
				// Loadout entries that are not equipable must be ItemPropertyModifier, otherwise
				// NotSupportedException is thrown. An unknown item type ends up here too.
				if (equipable_item == null) {
					ItemPropertyModifier modifier = item as ItemPropertyModifier;
					if (modifier == null) {
						throw new System.NotSupportedException ();
					}
					modifier.Apply (this);
				}else{
					EquipItem (item as EquipableItem, 1);
				}
			}
		}

		///Equip default passive items
		EquipableItem equipped_item;
		// Default passives go straight to Passive with count 0, and null entries are skipped.
		foreach (EquipableItem item in GameManager.Instance.GetDefaultPassiveItemTable ()){
			if (item != null) {
				Passive.Equip (this, item, 0, out equipped_item);
			}
		}
	}

	/// <summary>
	/// Determines if owner is alive
	/// </summary>
	/// <returns><c>true</c>, if is the owner is alive, <c>false</c> otherwise.</returns>
	private bool OwnerIsAlive(){
		// The owner is cached once found and looked up again on each call until then.
		if (owner == null){
			owner = LevelManager.Instance.GetPlayer (OwnerId);
			if (owner == null) {
				return false;
			}
		}
		return owner.IsAlive;
	}
}

/// <summary>
/// Event for recognizing modification to a player's item events
/// </summary>
public class PropertyModifierEvent : UnityEvent<PropertyModifierEventType>{

}

/// <summary>
/// Event for recognizing a change to item property
/// </summary>
public class PropertyChangedEvent: UnityEvent<PropertyType, int, int>{
}
///Event for recognizing a change to item count
public class ItemChangedEvent: UnityEvent<ItemClass, Item, int>{
}
