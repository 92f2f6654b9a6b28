/*
 * Item slots for a player: a single consumable slot, priority-ordered stacks, a passive stack
 * whose items can alter property changes, and a special-item slot that also carries count and mana
 * properties. Each Equip takes the player data and the offered item, reports what was displaced
 * through an out parameter, and notifies the event dispatcher with a count change. Passive
 * modifiers see property changes in equip order and can veto them. The special slot spends mana or
 * count on use, can be overridden by another item for a time, and runs mana regeneration as a
 * coroutine on the game manager.
 */
using UnityEngine;

using Utility;
using Utility.Audio;
using Utility.Serialization;
using System.Collections.Generic;

/// <summary>
/// Holds at most one active consumable; equipping a new one replaces it and hands back the old one.
/// </summary>
public class ConsumableProperty : IItemProperty
{
	private IPropertyEventDispatcher eventDispatcher;

	public ConsumableProperty(IPropertyEventDispatcher event_dispatcher)
	{
		this.eventDispatcher= event_dispatcher;
	}

	public ActiveItem Item { get; private set; }

	public bool IsEmpty { get { return this.Item == null; } }

	public int ConsumableCount { get { return this.Item == null ? 0 : 1; } }

	public bool Equip(PlayerData player_data, EquipableItem item, int amount, out EquipableItem previously_equiped_item)
	{
		if (item.itemClass.Value==ItemClass.Consumable)
		{
			previously_equiped_item= this.Item;
			this.Item= item as ActiveItem;
			// The dispatcher receives a count of 1 even when an item is replaced.
			eventDispatcher.OnItemChanged(ItemClass.Consumable, this.Item, 1);

			return true;
		}

		previously_equiped_item= null;
		return false;
	}

	public bool Use(Player player)
	{
		// The slot is emptied only when the item's own Use succeeds. A failed use keeps the item
		// and plays the same no-item sound as an empty slot.
		if (this.Item!=null && this.Item.Use(player))
		{
			this.Item= null;
			eventDispatcher.OnItemChanged(ItemClass.Consumable, null, 0);
			return true;
		}
		AudioManager.Instance.Play(AudioTrigger.NO_ITEM);
		return false;
	}

	public bool ItHoldsItem(ItemType item_type)
	{
		return this.Item!=null && this.Item.itemType==item_type;
	}

	public void Reset()
	{
		this.Item= null;
	}
}

/// <summary>
/// Keeps equipped items of one class sorted by priority in ItemTable, and the visible ones in
/// UITable in arrival order.
/// </summary>
public class ItemStack<T> : IItemProperty where T : EquipableItem
{
	protected IPropertyEventDispatcher eventDispatcher;
	private ItemClass acceptedItemClass;

	public List<T> ItemTable { get; private set; }
	public List<T> UITable { get; private set; }

	public bool IsEmpty { get { return this.ItemTable==null || this.ItemTable.Count==0; } }

	public ItemStack(ItemClass accepted_item_class, IPropertyEventDispatcher event_dispatcher)
	{
		this.acceptedItemClass= accepted_item_class;
		this.eventDispatcher= event_dispatcher;
	}

	public virtual bool Equip(PlayerData player_data, EquipableItem item, int amount, out EquipableItem previously_equiped_item)
	{
		previously_equiped_item= null;

		// A held type is refused before item.Equip runs, so a duplicate never applies its effect.
		if (item.itemClass==this.acceptedItemClass && !this.ItHoldsItem(item.itemType as StringSerializedEnum<ItemType>) && item.Equip(player_data))
		{
			if (this.ItemTable==null)
			{
				this.ItemTable= new List<T>();
				this.UITable= new List<T>();
			}

			if (item.itIsVisibleInUI) { this.UITable.Add(item as T); }

			// Finds the first item with a greater priority, so equal priorities keep arrival
			// order. With priorities 1, 3, 5, a new 3 goes before the 5.
			int i= 0;
			for(; i<ItemTable.Count; i++)
			{
				if (item.priority < this.ItemTable[i].priority) { break; }
			}
			if (i<ItemTable.Count) { this.ItemTable.Insert(i, item as T); }
			else { this.ItemTable.Add(item as T); }

			this.eventDispatcher.OnItemChanged(item, 0);
			return true;
		}

		// A wrong class, an already held type or a refused item.Equip all end here with nothing
		// displaced.
		return false;
	}

	public bool ItHoldsItem(ItemType item_type)
	{
		if (this.ItemTable!=null)
		{
			foreach (var item in this.ItemTable)
			{
				if (item.Type==item_type) { return true; }
			}
		}
		return false;
	}

	public virtual void Reset()
	{
		if (this.ItemTable!=null)
		{
			foreach (var item in this.ItemTable)
			{
				item.Unequip();
			}
			this.ItemTable.Clear();
		}

		if (this.UITable!=null) { this.UITable.Clear(); }
	}
}

public class PassiveStack : ItemStack<EquipableItem>
{
	private List<EquipableItem> consumedItems;
	private List<IPassivePropertyModifier> propertyModifierTable;

	public PassiveStack(IPropertyEventDispatcher event_dispatcher) : base(ItemClass.Passive, event_dispatcher) {}

	public override bool Equip(PlayerData player_data, EquipableItem item, int amount, out EquipableItem previously_equiped_item)
	{
		bool equiped= base.Equip(player_data, item, amount, out previously_equiped_item);

		if (equiped)
		{
			// Only items that equipped successfully are registered, and they are kept in equip
			// order.
			IPassivePropertyModifier property_modifier= item as IPassivePropertyModifier;
			if (property_modifier!=null)
			{
				if (this.propertyModifierTable==null) { this.propertyModifierTable= new List<IPassivePropertyModifier>(); }
				this.propertyModifierTable.Add(property_modifier);
			}
		}

		return equiped;
	}

	/// <summary>
	/// The amount passes by reference through each modifier in turn, so each one sees the changes
	/// made by earlier ones. The first false vetoes the change and stops the chain. With no
	/// modifiers, every change is allowed.
	/// </summary>
	public bool IncreaseValue(PlayerData player_data, PropertyType property_type, ref int amount)
	{
		if (this.propertyModifierTable==null) { return true; }

		foreach (var item in propertyModifierTable)
		{
			if (!item.IncreaseValue(player_data, property_type, ref amount)) { return false; }
		}

		return true;
	}

	/// <summary>
	/// Same chain as IncreaseValue, applied to decreases and direct sets.
	/// </summary>
	public bool DecreaseValue(PlayerData player_data, PropertyType property_type, ref int amount)
	{
		if (this.propertyModifierTable==null) { return true; }

		foreach (var item in propertyModifierTable)
		{
			if (!item.DecreaseValue(player_data, property_type, ref amount)) { return false; }
		}

		return true;
	}

	public bool SetValue(PlayerData player_data, PropertyType property_type, ref int amount)
	{
		if (this.propertyModifierTable==null) { return true; }

		foreach (var item in propertyModifierTable)
		{
			if (!item.SetValue(player_data, property_type, ref amount)) { return false; }
		}

		return true;
	}

	/// <summary>
	/// A consumed item leaves the item tables and the modifiers and is unequipped, but is kept in
	/// consumedItems. The dispatcher gets -1 as the count change.
	/// </summary>
	public void Consume(EquipableItem item)
	{
		// An item that is not in the table is ignored: nothing is unequipped or reported.
		if (this.ItemTable!=null && this.ItemTable.Remove(item))
		{
			item.Unequip();

			this.UITable.Remove(item);
			if (this.propertyModifierTable!=null) { this.propertyModifierTable.Remove(item as IPassivePropertyModifier); }

			if (this.consumedItems==null) { this.consumedItems= new List<EquipableItem>(); }
			this.consumedItems.Add(item);

			if (this.eventDispatcher!=null) { this.eventDispatcher.OnItemChanged(item, -1); }
		}
	}

	public override void Reset()
	{
		// base.Reset unequips the items, and emptying the modifier list keeps them from affecting
		// later property changes.
		base.Reset();

		if (this.propertyModifierTable!=null) { this.propertyModifierTable.Clear(); }
	}
}

/// <summary>
/// Special-item slot that is also a property group for the special count, mana, mana upgrade level,
/// mana maximum and regeneration level.
/// </summary>
public class SpecialProperties : PropertyGroup, IItemProperty
{
	private IPropertyEventDispatcher eventDispatcher;
	private SpecialItem overrideItem;

	public SpecialItem Item { get; private set; }

	public Property SpecialCount { get; private set; }
	public Property SpecialMana { get; private set; }

	public Property SpecialManaUpgrade { get; private set; }
	public CappedProperty SpecialManaMaximum { get; private set; }
	public CappedProperty SpecialManaRegeneration { get; private set; }

	public bool IsEmpty { get { return this.Item==null || this.SpecialCount==0; } }

	public bool IsOverriden { get { return this.overrideItem!=null; } }

	/// <summary>
	/// Compares against the raw mana cost, without the reduction that Use applies, and needs a held
	/// Item.
	/// </summary>
	public bool IsLowOnMana {get { return this.SpecialMana.Value < this.Item.manaCost; } }

	public SpecialProperties(IPropertyEventDispatcher event_dispatcher)
	{
		this.eventDispatcher= event_dispatcher;

		this.SpecialCount= new Property(PropertyType.SPECIAL_COUNT, event_dispatcher, 0);
		// The upgrade level, capped at 5 and starting at 0, is the member typed
		// SPECIAL_MANA_MAXIMUM, so type-based changes to the mana maximum land here. The maximum
		// itself, capped at 350 and starting at 100, is typed NONE and is recomputed from the
		// level.
		this.SpecialManaUpgrade= new CappedProperty(PropertyType.SPECIAL_MANA_MAXIMUM, event_dispatcher, 5, 0);
		this.SpecialManaMaximum= new CappedProperty(PropertyType.NONE, event_dispatcher, 350, 100);
		this.SpecialMana= new CappedProperty(PropertyType.SPECIAL_MANA, event_dispatcher, this.SpecialManaMaximum);
		this.SpecialManaRegeneration= new CappedProperty(PropertyType.SPECIAL_MANA_REGEN, event_dispatcher, 5, 0);

		AddProperty(SpecialCount);
		AddProperty(SpecialManaUpgrade);
		AddProperty(SpecialManaMaximum);
		AddProperty(SpecialMana);
		AddProperty(SpecialManaRegeneration);
	}

	public bool Equip(PlayerData player_data, EquipableItem item, int count, out EquipableItem previous_item)
	{	
		// does the player hold the exact same SpecialItem?... if so, just increase the count and return.
		if (this.Item!=null && this.Item.itemType.Value==item.itemType.Value)
		{
			// Picking up the held type again only adds to the count. The offered item comes back
			// as previous_item, and the method returns false.
			this.SpecialCount.Value+= count;
			previous_item= item;
			return false;
		}
		
		// item.Equip sees the current item and count before the slot changes. Only on success is
		// the old item unequipped and the count replaced rather than added to.
		if (item.itemClass==ItemClass.Special && item.Equip(player_data, this.Item, this.SpecialCount.Value))
		{
			previous_item= this.Item;
			if (previous_item!=null) { previous_item.Unequip(); }

			this.Item= item as SpecialItem;
			this.SpecialCount.Value= count;

			this.eventDispatcher.OnItemChanged(item, count);
			AudioManager.Instance.Play(AudioTrigger.PICKUP_SPECIAL);
			return true;
		}

		previous_item= null;
		return false;
	}

	public void Unequip()
	{
		if (this.Item==null) { return; }

		this.Item.Unequip();
		this.Item= null;
		this.SpecialCount.Value= 0;

		this.eventDispatcher.OnItemChanged(ItemClass.Special, null, 0);
	}

	public bool Use(Player player)
	{
		// An override item takes precedence over the held item.
		var item_to_use= this.IsOverriden ? this.overrideItem : this.Item;

		if (item_to_use!=null)
		{
			// In battle the item is spent whatever its Use returns. An override is kept; only the
			// held item is cleared.
			if (GameManager.Instance.GameType==GameType.Battle)
			{
				item_to_use.Use(player);

				if (item_to_use==this.Item)
				{ 
					this.Item= null;
					this.eventDispatcher.OnItemChanged(ItemClass.Special, null, 0);
				}
				
				return true;
			}
			else
			{
				if (item_to_use.itUsesMana)
				{
					// The cost after the percent reduction is truncated: cost 40 with reduction 25
					// gives 30, and reduction 100 gives 0, which is always affordable.
					int cost_after_reduction= (int)(item_to_use.manaCost - AdventureData.Instance.ManaCostReduction.Value/100f * item_to_use.manaCost);
					if (cost_after_reduction==0 || cost_after_reduction <= this.SpecialMana)
					{
						if (item_to_use.Use(player))
						{
							var camouflage= item_to_use as Camouflage;
							// A camouflage raises the item event only when toggled on, but the
							// mana is charged either way.
							if (camouflage==null || camouflage.IsToggled)
							{
								new ItemEvent(item_to_use, cost_after_reduction);
							}

							this.SpecialMana.Value-= cost_after_reduction;
							return true;
						}
					}
					else { AudioManager.Instance.Play(AudioTrigger.PLAYER_SPIRIT_LOW); this.eventDispatcher.OnPropertyChanged(PropertyType.SPECIAL_MANA_LOW, 0, 0); }
				}
				else if (this.SpecialCount>0)
				{
					// Count-based items lose one count only when their use succeeds.
					if (item_to_use.Use(player))
					{
						this.SpecialCount.Value--;

						return true;
					}
				}
			}
		}
		else { AudioManager.Instance.Play(AudioTrigger.NO_ITEM); }

		return false;
	}

	public bool ItHoldsItem(ItemType item_type)
	{
		return this.Item!=null && this.Item.itemType==item_type;
	}

	public override bool IncreaseValue(PropertyType property_type, int amount)
	{
		if (base.IncreaseValue(property_type, amount))
		{
		    if (property_type==PropertyType.SPECIAL_MANA_MAXIMUM)
		    {
		    	int old_maximum= this.SpecialManaMaximum.Value;

		        old_maximum = this.SpecialManaMaximum.Value;
		        // The maximum is rebuilt as 100 plus 50 per upgrade level, and 50 mana is granted,
		        // clamped to the new maximum. Going from level 0 to 1 lifts the maximum from 100
		        // to 150.
		        this.SpecialManaMaximum.Value = 100 + this.SpecialManaUpgrade.Value * 50;
		        this.SpecialMana.Value += 50;

		        this.eventDispatcher.OnPropertyChanged(PropertyType.SPECIAL_MANA_MAXIMUM, old_maximum, this.SpecialManaMaximum.Value);
		    }
		    return true;
		}
		return false;
	}

	public override bool DecreaseValue(PropertyType property_type, int amount)
	{
		if (base.DecreaseValue(property_type, amount))
		{
			if (property_type==PropertyType.SPECIAL_MANA_MAXIMUM)
			{
				int old_maximum= this.SpecialManaMaximum.Value;

				old_maximum= this.SpecialManaMaximum.Value;
				this.SpecialManaMaximum.Value= 100 + this.SpecialManaUpgrade.Value*50;
				// CappedProperty clamps only on assignment, so mana above the lowered maximum is
				// cut down here.
				if (this.SpecialManaMaximum.Value < this.SpecialMana.Value) { this.SpecialMana.Value= this.SpecialManaMaximum.Value; }

				this.eventDispatcher.OnPropertyChanged(PropertyType.SPECIAL_MANA_MAXIMUM, old_maximum, this.SpecialManaMaximum.Value);
			}
			return true;
		}
		return false;
	}

	public override void Reset()
	{
		base.Reset();

		if (this.Item!=null) { this.Item.Unequip(); }
		this.Item= null;

		this.SpecialManaMaximum.Reset();

		this.EndManaRegeneration();

		this.eventDispatcher.OnItemChanged(ItemClass.Special, this.Item, 0);
	}

	public void OverrideItem(SpecialItem override_item)
	{
		// Only the first override is taken; later ones are ignored until RemoveOverrideItem.
		if (!this.IsOverriden) 
		{ 
			this.overrideItem= override_item; 
			this.eventDispatcher.OnItemChanged(ItemClass.Special, override_item, 1);
		}
	}

	public void RemoveOverrideItem()
	{
		this.overrideItem= null;
		this.eventDispatcher.OnItemChanged(ItemClass.Special, this.Item, 1);
	}

	private System.Collections.IEnumerator manaRegenerationRoutine;
	public void StartManaRegeneration()
	{
		// Stopping any running routine first means these methods never leave two regeneration
		// loops running.
		this.EndManaRegeneration();

		this.manaRegenerationRoutine= SpiritRegenerationRoutine();
		GameManager.StartCoroutine(this.manaRegenerationRoutine);
	}

	public void EndManaRegeneration()
	{
		if (this.manaRegenerationRoutine!=null)
		{
			GameManager.StopCoroutine(this.manaRegenerationRoutine);
			this.manaRegenerationRoutine= null;
		}
	}

	private System.Collections.IEnumerator SpiritRegenerationRoutine()
	{
		while (true)
		{
			int regeneration_amount= 1;
			float interval= 3f;
			float interval_decrease_step= 0.5f;

			// With no regeneration level, the loop only waits a frame and checks again.
			if (this.SpecialManaRegeneration.Value==0) { yield return null; }
			else
			{
				this.SpecialMana.Value+= regeneration_amount;
				// The wait shortens by half a second per level: level 1 waits 3 s and level 5
				// waits 1 s. Each tick adds 1 mana, clamped to the maximum.
				yield return new WaitForSeconds(interval - (interval_decrease_step * (this.SpecialManaRegeneration.Value - 1)) );
			}
		}
	}
}
