/*
 * Keeps a row of HealthBarSlot copies of slotPrefab under this transform, plus a count of how many
 * show as filled. Slots are added and removed only at the end of the list. After any count change,
 * the first filledSlotCount slots are filled and the rest emptied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class HealthBar : MonoBehaviour
{
    public HealthBarSlot slotPrefab;

    public int SlotCount
    {
        get { return slotTable.Count; }

        set
        {
            // Example: with 5 slots, setting 3 gives a delta of -2, so the last two slots are
            // removed. RemoveSlot caps the filled count as it goes.
            int slotDelta = (int)(value - slotTable.Count);
            if (slotDelta < 0)
            {
                for (int i = 0; i < Mathf.Abs(slotDelta); i++)
                {
                    this.RemoveSlot();
                }
            }
            else if (slotDelta > 0)
            {
                for (int i = 0; i < slotDelta; i++)
                {
                    this.AddSlot();
                }
            }

            this.UpdateFilledSlots();
        }
    }

    public int HealthSlotCount
    {
        get { return this.filledSlotCount; }
        set
        {
            // Clamped to the range 0 to the slot count: with 5 slots, 7 becomes 5 and -2 becomes
            // 0. HealthSlotCount and FilledSlotCount both read and write this same field.
            this.filledSlotCount = Mathf.Max(Mathf.Min(value, slotTable.Count), 0);
            this.UpdateFilledSlots();
        }
    }

    public int FilledSlotCount
    {
        get { return this.filledSlotCount; }

        set
        {
            this.filledSlotCount = Mathf.Max(Mathf.Min(value, slotTable.Count), 0);
            this.UpdateFilledSlots();
        }
    }

    private int filledSlotCount = 0;
    private List<HealthBarSlot> slotTable = null;


    /// <summary>
    /// Only adds slots until there are slot_count of them; any extra existing slots are kept.
    /// filled_slot_count is stored as given, without clamping.
    /// </summary>
    public void Initialize(int slot_count, int filled_slot_count)
    {
        this.filledSlotCount = filled_slot_count;
        for (int i = 0; i < slot_count; i++)
        {
            if (slotTable == null || slotTable.Count <= i)
            {
                this.AddSlot();
            }
        }

        this.UpdateFilledSlots();
    }

    public void AddSlot()
    {
        HealthBarSlot slot = GameObject.Instantiate(slotPrefab);
        slot.transform.SetParent(transform, false);
        // The list is created on the first added slot.
        if (slotTable == null) { slotTable = new List<HealthBarSlot>(); }
        slotTable.Add(slot);
    }

    public void RemoveSlot()
    {
        // Removes the last slot, and expects the list to hold at least one.
        int index = slotTable.Count - 1;
        HealthBarSlot slot = slotTable[index];
        slotTable.RemoveAt(index);
        filledSlotCount = Mathf.Min(filledSlotCount, slotTable.Count); //This is to avoid unwanted changes on heartslots.
        GameObject.Destroy(slot.gameObject);
    }

    private void UpdateFilledSlots()
    {
        if (slotTable != null)
        {
            // Every slot is emptied first, so lowering the count clears the slots above it.
            for (int i = 0; i < slotTable.Count; i++)
            {
                slotTable[i].SetFilled(false);
            }
            for (int i = 0; i < filledSlotCount; i++)
            {
                slotTable[i].SetFilled(true);
            }
        }
    }
}
