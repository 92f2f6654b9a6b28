/*
 * Drives the loadout screen shown before an adventure run. Awake starts a run, resets the
 * adventure data with the last run's retained gold and chickens, unlocks loadout slots by the
 * achievement count, and creates a cell for each LoadoutAchievement. Cells call Select and Equip.
 * ClearSlot unequips from the back. UpdatePersistentButtons rebinds the shared prompts and
 * navigation after each change. OnContinue writes the equipped item types into the run and starts
 * the game.
 */
using System.Collections.Generic;
using Utility.Audio;
using Utility.Localization;
using Utility.Serialization;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UILoadoutPage : DialogPage
{
    public static I2LocalizationTerm MAIN_MENU_TERM = new I2LocalizationTerm("MAIN MENU");
    public static I2LocalizationTerm EQUIP_TERM = new I2LocalizationTerm("EQUIP");
    public static I2LocalizationTerm UNEQUIP_TERM = new I2LocalizationTerm("UNEQUIP");
    public static I2LocalizationTerm CONTINUE_TERM = new I2LocalizationTerm("CONTINUE");

    public int unlockCount = 6;
    public UILoadoutStat[] loadoutStatTable;
    public UILoadoutSlot[] loadoutSlotTable;

    public UILoadoutInventorySlot inventorySlotPrefab;
    public Transform inventoryContainer;

    public Text title;
    public Text progress;
    public Text description;

    public Button btnContinue;
    /// <summary>
    /// The unlocked front part of loadoutSlotTable; later entries are locked and only shown as
    /// locked.
    /// </summary>
    List<UILoadoutSlot> activeLoadoutSlotTable;
    List<UILoadoutInventorySlot> inventorySlotTable;

    bool canNavigateInventory;
    bool isContinuing;
    /// <summary>
    /// Counts the filled active slots. Equip fills the first empty slot and ClearSlot empties the
    /// slot at index equipedItemCount-1, so the slots are treated as filled from front to back.
    /// </summary>
    int equipedItemCount;

    [HideInInspector]
    public UILoadoutInventorySlot selectedSlot;

    protected override void Awake()
    {
        title.text = string.Empty;
        description.text = string.Empty;

        // When running in the editor with no profile loaded, requests one so that the profile
        // calls below have a profile to use.
        if(UnityEngine.Application.isEditor && GameManager.Profile == null)
        {
            GALNOTIA.Session.Session.RequestPlayerProfile(null);
            GameManager.Profile = GALNOTIA.Session.Session.Profile;
        }
        
        GameManager.Profile.BeginRun();

        GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
        AdventureData.Instance.Reset();
        AdventureData.Instance.IncreaseValue(PropertyType.GOLD, GameManager.Profile.Statistics.LastRun.RetainedGold);
        AdventureData.Instance.SetValue(PropertyType.CHICKENS, GameManager.Profile.Statistics.LastRun.Chickens);
        
        InitializeLoadoutStats();

        bool has_a_slot_been_created = false;
        activeLoadoutSlotTable = new List<UILoadoutSlot>();
        for(int i = 0; i < loadoutSlotTable.Length; i++)
        {
            // Slot i needs i*unlockCount unlocked achievements, and slot 0 is always open. With
            // unlockCount 6 and 13 unlocked, slots 0, 1 and 2 open (0, 6 and 12 are all 13 or
            // less), and slot 3 would need 18.
            if(i == 0 || i * unlockCount <= GameManager.Profile.Achievements.UnlockedAchievements.Count )
            {
                activeLoadoutSlotTable.Add(loadoutSlotTable[i]);
                
            }
            else
            {
                // Passes the number of achievements still missing, 18-13=5 in the example above.
                // Only the first locked slot shows this number; every later one receives true and
                // is drawn faded.
                loadoutSlotTable[i].Disable(i * unlockCount - GameManager.Profile.Achievements.UnlockedAchievements.Count, has_a_slot_been_created);
                has_a_slot_been_created = true;
            }

        }

        inventorySlotTable = new List<UILoadoutInventorySlot>();
        var achievements = GameManager.Profile.Achievements.Achievements;
        for(int i = 0; i < achievements.Count; i++)
        {
            var achievement = achievements[i] as LoadoutAchievement;
            // Achievements that are not LoadoutAchievement get no inventory cell.
            if (achievement == null) { continue; }

            var inventory_slot = GameObject.Instantiate<UILoadoutInventorySlot>(inventorySlotPrefab);
            inventory_slot.gameObject.SetActive(true);
            // Every cell starts unequipped, matching equipedItemCount starting at zero.
            bool selected = false;

            inventory_slot.Initialize(this, achievement, selected);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the new parent.
            inventory_slot.transform.SetParent(inventoryContainer, false);

            inventorySlotTable.Add(inventory_slot);
        }

        btnContinue.onClick.AddListener(OnContinue);
        // The first created cell receives the initial focus.
        firstSelected = inventorySlotTable[0].gameObject;
        isContinuing = false;
    }

    protected override void Start()
    {
        base.Start();

        UpdatePersistentButtons();
    }
    
    void Update()
    {
        // Once continuing, focus handling stops so nothing reselects an inventory cell while the
        // game starts.
        if (isContinuing) { return; }

        // If nothing is focused, focus returns to the last hovered inventory cell.
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            EventSystem.current.SetSelectedGameObject(selectedSlot.gameObject);
        }
        else if (EventSystem.current.currentSelectedGameObject == btnContinue.gameObject)
        {
            // While the continue button has focus, the stats are rebuilt from base values plus
            // equipped items, which drops any hover preview.
            InitializeLoadoutStats();
        }

    }

    void ClearSlot(InControlButton sender)
    {
        // Unequips the most recently filled slot, and does nothing when no slot is filled.
        if (equipedItemCount == 0) { return; }

        var loadout_slot = activeLoadoutSlotTable[equipedItemCount-1];
        if (loadout_slot != null)
        {
            var achievement = loadout_slot.Achievement;
            var inventory_slot = GetInventorySlotReference(achievement);
            // Special-item cells are unblocked only if the unequip actually happened.
            if (loadout_slot.UnequipAchievement(achievement))
            {
                ToggleSpecialItemSlotsBlocked(achievement, false);
            }
            // Focuses the matching cell, which updates the description and stats, then flips it
            // back to unequipped.
            inventory_slot.Select();
            inventory_slot.ToggleSlot();
            AudioManager.Instance.Play(AudioTrigger.UI_DESELECT);
            equipedItemCount--;

            UpdatePersistentButtons();
        }
    }

    /// <summary>
    /// Returns false while any active slot is empty. When all are filled it refreshes the prompts,
    /// which moves focus to the continue button.
    /// </summary>
    public bool TrySelectContinueButton()
    {
        for(int i = 0; i < activeLoadoutSlotTable.Count; i ++)
        {
            if (activeLoadoutSlotTable[i].Achievement == null)
            {
                return false;
            }
        }

        UpdatePersistentButtons();
        return true;
    }

    /// <summary>
    /// Picks the cell after the given one, or the cell before it when the given one is last. With 4
    /// cells, cell 1 leads to cell 2 and cell 3 leads to cell 2.
    /// </summary>
    public void SelectNextInventorySlot(UILoadoutInventorySlot inventory_slot)
    {
        UILoadoutInventorySlot next_slot = null;

        for (int i = 0; i < inventorySlotTable.Count; i++)
        {
            if (inventorySlotTable[i] == inventory_slot && i + 1 < inventorySlotTable.Count)
            {
                next_slot = inventorySlotTable[i + 1];
                break;
            }
        }

        // The backward search stops at index 1, because only those cells have a previous
        // neighbour.
        if (next_slot == null)
        {
            for (int i = inventorySlotTable.Count - 1; i > 0; i--)
            {
                if (inventorySlotTable[i] == inventory_slot)
                {
                    next_slot = inventorySlotTable[i - 1];
                    break;
                }
            }
        }

        next_slot.Select();
    }

    UILoadoutInventorySlot GetInventorySlotReference(LoadoutAchievement achievement)
    {
        for(int i = 0; i < inventorySlotTable.Count; i++)
        {
            if(inventorySlotTable[i].Achievement == achievement)
            {
                return inventorySlotTable[i];
            }
        }

        return null;
    }

    /// <summary>
    /// An unlocked achievement shows its item's name and description. A locked one shows the
    /// achievement's own name, description and progress text. It also stores sender as
    /// selectedSlot, which Update and UnlockSelectedSlot rely on. The return value tells the cell
    /// to play its focused animation only when the cell is unlocked and not equipped.
    /// </summary>
    public bool Select(LoadoutAchievement achievement, UILoadoutInventorySlot sender)
    {
        if (achievement.ItIsAchieved)
        {
            achievement.Item.Name.ApplyToText(title);
            achievement.Item.Description.ApplyToText(description);
            progress.text = string.Empty;
        }
        else
        {
            achievement.Name.ApplyToText(title);
            achievement.Description.ApplyToText(description);
            if (achievement.Progress == null)
            {
                progress.text = string.Empty;
            }
            else
            {
                progress.text = achievement.Progress.ToString();
            }
        }

        AudioManager.Instance.Play(AudioTrigger.UI_HOVER);
        selectedSlot = sender;
        AddSelectedAchievementStats(selectedSlot.Achievement);
        return selectedSlot.Achievement.ItIsAchieved && !selectedSlot.selected;
    }

    public void UnlockSelectedSlot()
    {
        if (selectedSlot != null)
        {
            selectedSlot.UnlockAchievementByCheat();
        }
    }

    /// <summary>
    /// Tries the active slots in order and fills the first empty one, because the unforced
    /// EquipAchievement refuses a filled slot. Returns false when every active slot is full.
    /// </summary>
    public bool Equip(LoadoutAchievement achievement)
    {
        foreach (var slot in activeLoadoutSlotTable)
        {
            if (slot.EquipAchievement(achievement))
            {
                AudioManager.Instance.Play(AudioTrigger.UI_SELECT);
                equipedItemCount++;
                UpdatePersistentButtons();
                ToggleSpecialItemSlotsBlocked(achievement, true);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only acts when the achievement equips a special item. It then sets the blocked state of
    /// every other special-item cell, and ToggleBlocked itself skips cells that are equipped or
    /// locked.
    /// </summary>
    void ToggleSpecialItemSlotsBlocked(LoadoutAchievement achievement, bool blocked)
    {
        if (achievement.ItEquipsSpecial)
        {
            foreach (var inventory_slot in inventorySlotTable)
            {
                if(achievement == inventory_slot.Achievement) { continue; }

                if (inventory_slot.Achievement.ItEquipsSpecial)
                {
                    inventory_slot.ToggleBlocked(blocked);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the stats from base values and equipped items, then adds a preview of the hovered
    /// item when it is unlocked and not already in any slot, so that equipped items are not counted
    /// twice.
    /// </summary>
    void AddSelectedAchievementStats(LoadoutAchievement achievement)
    {
        InitializeLoadoutStats();

        if (achievement.ItIsAchieved)
        {
            foreach (var slot in loadoutSlotTable)
            {
                if (slot.Achievement == achievement)
                {
                    return;
                }
            }

            AddItemStats(achievement.Item);
        }
    }
    
    /// <summary>
    /// Resets every stat widget to the player's current values, then adds the modifiers of each
    /// filled slot. Equip only ever fills active slots.
    /// </summary>
    void InitializeLoadoutStats()
    {
        var player_data = AdventureData.Instance.GetPlayerData(Player.ID.P1);
        foreach (var loadout_stat in loadoutStatTable)
        {
            loadout_stat.Initialize(player_data);
        }

        foreach (var slot in loadoutSlotTable)
        {
            if (slot.Achievement == null) { continue; }

            AddItemStats(slot.Achievement.Item);
        }
    }

    /// <summary>
    /// Only EquipablePropertyModifier items carry stats. Each modifier goes to the first widget
    /// whose Add accepts its property type, and a modifier that no widget matches is dropped.
    /// </summary>
    void AddItemStats(Item item)
    {
        var equipable_item = item as EquipablePropertyModifier;
        if (equipable_item == null) { return; }

        foreach (var property_modifier in equipable_item.PropertyModifiers)
        {
            foreach (var loadout_stat in loadoutStatTable)
            {
                if (loadout_stat.Add((PropertyType)property_modifier.propertyToModify, property_modifier.amount))
                {
                    break;
                }
            }
        }
    }

    #region UI Logic
    /// <summary>
    /// Sets one of three prompt states from the fill count. With none equipped it shows EQUIP and a
    /// cancel to the main menu. With every active slot full it shows CONTINUE and UNEQUIP, turns
    /// off inventory navigation and focuses the continue button. Anything in between shows EQUIP
    /// and UNEQUIP.
    /// </summary>
    void UpdatePersistentButtons()
    {
        bool inventory_navigation = true;

        if (equipedItemCount == 0)
        {
            PersistentUI.Instance.buttonSelect.Enable(InControlDeviceManager.DefaultActionSet.SubmitAction, EQUIP_TERM);
            PersistentUI.Instance.buttonBack.Enable(InControlDeviceManager.DefaultActionSet.CancelAction, MAIN_MENU_TERM, OnMainMenu);
        }
        else if (equipedItemCount == activeLoadoutSlotTable.Count)
        {
            PersistentUI.Instance.buttonSelect.Enable(InControlDeviceManager.DefaultActionSet.SubmitAction, CONTINUE_TERM);
            PersistentUI.Instance.buttonBack.Enable(InControlDeviceManager.DefaultActionSet.CancelAction, UNEQUIP_TERM, ClearSlot);
            inventory_navigation = false;
            btnContinue.Select();
        }
        else
        {
            PersistentUI.Instance.buttonSelect.Enable(InControlDeviceManager.DefaultActionSet.SubmitAction, EQUIP_TERM);
            PersistentUI.Instance.buttonBack.Enable(InControlDeviceManager.DefaultActionSet.CancelAction, UNEQUIP_TERM, ClearSlot);
        }

        for (int i = 0; i < inventorySlotTable.Count; i++)
        {
            inventorySlotTable[i].ToggleInventoryNavigation(inventory_navigation);
        }

        // Reapplies special-item blocking for equipped items, because the navigation loop above
        // gave blocked cells their navigation back.
        foreach (var slot in activeLoadoutSlotTable)
        {
            if (slot.Achievement != null)
            {
                ToggleSpecialItemSlotsBlocked(slot.Achievement, true);
            }
        }
    }

    void OnMainMenu(InControlButton sender)
    {
        // Both shared prompts are turned off so they stay unbound from this page's handlers while
        // the menu scene loads.
        PersistentUI.Instance.LoadMenuScene("MainMenu");
        PersistentUI.Instance.buttonBack.Disable();
        PersistentUI.Instance.buttonSelect.Disable();
    }

    void OnContinue()
    {
        // Collects the item type of each filled active slot, in slot order, as the run's loadout.
        var loadout = new List<ItemType>();
        isContinuing = true;

        foreach (var slot in activeLoadoutSlotTable)
        {
            if (slot.Achievement != null)
            {
                loadout.Add((ItemType)slot.Achievement.Item.itemType);
            }
        }

        PersistentUI.Instance.buttonBack.Disable();
        PersistentUI.Instance.buttonSelect.Disable();

        GameManager.Profile.Run.SetLoadout(loadout);
        // Removing the listeners keeps a second click from starting the game again.
        btnContinue.onClick.RemoveAllListeners();
        AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);

        GameManager.Instance.Start();
    }
    #endregion
}
