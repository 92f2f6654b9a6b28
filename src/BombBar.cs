using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI element to display how many bomb "bars" the player has.
/// </summary>
public class BombBar : MonoBehaviour
{
    /// <summary>
    /// Prefab for a single Bomb slot
    /// </summary>
    public BombBarSlot slotPrefab;

    /// <summary>
    /// The number of filled slots (denotes how much of the bar is filled total)
    /// </summary>
    private int filledSlotCount;

    /// <summary>
    /// The bar slots' table.
    /// </summary>
    private List<BombBarSlot> slotTable;

    private ItemType itemType;

    /// <summary>
    /// Gets or sets the total number of bomb slots.
    /// </summary>
    /// <value>The slot count.</value>
    public int SlotCount
    {
        // slotTable is created by the first AddSlot. Until then, this getter and the setters below
        // throw.
        get { return this.slotTable.Count; }
        set
        {
            // Slots are removed from the end and added at the end, so the filled slots at the
            // front are kept.
            int delta = value - this.slotTable.Count;
            if (delta < 0)
            {
                for (int i = 0; i < Mathf.Abs(delta); ++i)
                {
                    this.RemoveSlot();
                }
            }
            else if (delta > 0)
            {
                for (int i = 0; i < delta; ++i)
                {
                    this.AddSlot();
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets how much of the bar is filled.
    /// </summary>
    /// <value>The filled slot count.</value>
    public int BombSlotCount
    {
        get { return this.filledSlotCount; }
        set
        {
            // Clamped to between 0 and SlotCount. For example, 5 with 3 slots stores 3.
            this.filledSlotCount = Mathf.Max(Mathf.Min(value, slotTable.Count), 0);
            this.UpdateFilledSlots();
        }
    }

    /// <summary>
    /// Shares the same field as BombSlotCount, so both properties always read the same value.
    /// </summary>
    public int FilledSlotCount
    {
        get { return this.filledSlotCount; }
        set
        {
            this.filledSlotCount = Mathf.Max(Mathf.Min(value, slotTable.Count), 0);
            this.UpdateFilledSlots();    
        }
    }

    public void Initialize(ItemType item_type, int slot_count, int filled_slot_count)
    {
        this.itemType = item_type;
        // Not clamped here; UpdateFilledSlots limits the fill to the slot count. Existing slots
        // are reused, and extra slots are never removed.
        this.filledSlotCount = filled_slot_count;
        for (int i = 0; i < slot_count; ++i)
        {
            if (this.slotTable == null || this.slotTable.Count <= i)
            {
                this.AddSlot();
            }
        }
        this.UpdateFilledSlots();
    }

    public void SetItemType(ItemType item_type)
    {
        this.itemType = item_type;
        this.UpdateFilledSlots();
    }

	/// <summary>
	/// Adds a slot, instatiatting a new one from the prefab.
	/// </summary>
	public void AddSlot()
    {
        // Slot object
        var bombSlot = Instantiate(this.slotPrefab);
        // Passing false keeps the prefab's local layout under the bar instead of its world
        // position.
        bombSlot.transform.SetParent(this.transform, false);

        // Add to our list
        if (this.slotTable == null)
        {
            this.slotTable = new List<BombBarSlot>();
        }
        this.slotTable.Add(bombSlot);
    }

	/// <summary>
	/// Safely remove a slot.
	/// </summary>
    public void RemoveSlot()
    {
        // At least one slot must exist; an empty list throws here.
        int lastIndex = this.slotTable.Count - 1;
        var bombSlot = this.slotTable[lastIndex];
        // Removed from the list before Destroy runs, so the count changes at once even though the
        // object lasts until the end of the frame.
        this.slotTable.RemoveAt(lastIndex);
        Destroy(bombSlot.gameObject);
    }

    private void UpdateFilledSlots()
    {
        if (this.slotTable != null)
        {
            // Initially reset all to empty
            for (int i = 0; i < this.slotTable.Count; ++i)
            {
                this.slotTable[i].SetFilled(this.itemType, false);
            }

			// Now fill up "inactive" slots as needed
            for (int i = 0; i < this.filledSlotCount && i < this.slotTable.Count; ++i)
            {
                this.slotTable[i].SetFilled(this.itemType, true);
            }
        }
    }
}
