/*
 * Runs a debug cheat panel for the game scene. On Start it fills the level, seed and room labels,
 * builds a table of typed cheat codes, a 10×10 grid of digit-key shortcuts and a row of action
 * buttons, then shows or hides its canvas. Each frame, while cheats are unlocked, Update pages
 * through the shortcut grid with the plus and minus keys and runs the shortcut bound to the
 * pressed digit on the current page. It then feeds this frame's typed characters to the cheat-code
 * matcher. Static fields carry the current page and the show/hide state across scene reloads. Most
 * actions go through the LevelManager, AdventureData, PlayerData and ItemManager singletons.
 */
using InControl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Needs a Canvas on the same GameObject, because Start caches it and Show and Hide switch it on
/// and off.
/// </summary>
public class Cheats : MonoBehaviour
{
	public Text cheatTitle;
	public Text cheatSheet;

	// Temporal hack until we find a place to place persistent UI things
	// like this one
	public Text tileTypeField;
	public Text levelField;
	public Text seedField;
	public Text roomField;

	public Transform buttonContainer;
	public Button btnGetTileType;
	public Button btnPlayerTileType;
	public InputField xField;
	public InputField yField;

	/// <summary>
	/// Read only the first time any instance starts; after that, internalShowUI holds the visible
	/// state.
	/// </summary>
	public bool showUI;

	private const string ACTIVE_BOMB_PATH = "Items/Active/Bomb/";
	private const string ACTIVE_SPECIAL_PATH = "Items/Active/Special/";
	private const string ACTIVE_ABILITY_PATH = "Items/Active/Ability/";
	private const string PASSIVE_PATH = "Items/Passive/";
	private const string LOADOUT_PATH = "Items/Passive/Loadout/";
	private const string CONSUMABLE_PATH = "Items/Active/Consumable/";
	/// <summary>
	/// Church exterior zones, filled on first use and removed front-first by KillAllEnemies, so
	/// that each call clears one zone.
	/// </summary>
	private List<ChurchExteriorZone> zones;
	/// <summary>
	/// Indexed by shortcut page; SetCheatsTitle shows an empty title for any page past the end of
	/// this list.
	/// </summary>
	private List<string> cheatTitlesTextArray;
	/// <summary>
	/// Static, so only the first instance created after the domain loads copies showUI and resets
	/// the page.
	/// </summary>
	private static bool firstStart = true;

	/// <summary>
	/// Current shortcut page, meaning the first index of shortcutTable, kept in range by
	/// IncrementShortcutIndex and static so it survives scene reloads.
	/// </summary>
	private static int shortcutIndex;
	private static bool internalShowUI;

	/// <summary>
	/// Holds the typed characters that still form the start of at least one cheat code.
	/// </summary>
	private StringBuilder cheatCode;

	/// <summary>
	/// Starts true only in the editor; in a build it stays false until the toggle code is typed.
	/// </summary>
	private bool isUnlocked = false;
	/// <summary>
	/// Fetched lazily in Update, since the player may not exist yet in Start; every player-stat and
	/// equipment shortcut uses it.
	/// </summary>
	private PlayerData playerData;
	private Dictionary<string, UnityAction> cheatTable;
	
	/// <summary>
	/// Pairs the label shown on the cheat sheet with the action a digit key runs.
	/// </summary>
	private class Shortcut
	{
		public string description;
		public UnityAction action;

		public Shortcut(string description, UnityAction action)
		{
			this.description = description;
			this.action = action;
		}
	}
	/// <summary>
	/// Stays 0 until the first bombclicker code; after that it is the gold added per bomb press.
	/// </summary>
	private int bombClickerCount = 0;
	/// <summary>
	/// Indexed as [page, digit]. Null cells are left off the sheet and do nothing when their key is
	/// pressed.
	/// </summary>
	private Shortcut[,] shortcutTable;
	private List<Button> buttonTable;
	private Canvas canvas;
	/// <summary>
	/// Found by Show after waiting for the event system, and used by both Show and Hide to switch
	/// mouse input.
	/// </summary>
	private InControlInputModule inControlInputModule;

	void Start()
	{
		canvas = GetComponent<Canvas>();

		// 25 is only the starting capacity; the builder grows if a longer prefix is ever kept.
		cheatCode = new StringBuilder(25);
		isUnlocked = Application.isEditor;

		cheatTitlesTextArray = new List<string>() {"Upgrades", "Currency", "Special Items 1", "Special Items 1", "Consumables", "Abilities", "Passive items 1", "Passive items 2"};
		// Verify that we're actually playing a game
		if (LevelManager.Instance.CurrentLevel != null)
		{
			// Labels are filled only when a level is loaded, so the panel can also run outside a
			// level.
			levelField.text = LevelManager.Instance.PlayerLevel.ToString();
			seedField.text = LevelManager.Instance.CurrentLevel.Seed.ToString();
		}
		
		if (LevelManager.Instance.CurrentRoom != null)
		{
			roomField.text = LevelManager.Instance.CurrentRoom.Path;
		}

		// InitializeShortcuts ends by drawing the sheet and title, so cheatTitlesTextArray must
		// already exist when it runs.
		InitializeCheatCodes();
		InitializeShortcuts();
		InitializeButtons();

		btnGetTileType.onClick.AddListener(OnGetTileType);
		btnPlayerTileType.onClick.AddListener(OnGetPlayerTileType);

		// The first instance seeds the static state from the inspector; later instances, such as
		// after a reload, keep the page and visibility the player left.
		if (firstStart)
		{
			firstStart = false;
			internalShowUI = showUI;
			shortcutIndex = 0;
		}

		// Show is a coroutine because it may wait several frames for the input module.
		if (isUnlocked && internalShowUI)
		{	
			StartCoroutine(Show());
		}
		else
		{
			Hide();
		}
	}
	
	void Update()
	{
		if (playerData == null) { playerData = LevelManager.Instance.Player.Data; }

		// Stops digits typed into the coordinate fields from also firing shortcuts and cheat
		// codes.
		if (xField.isFocused || yField.isFocused) { return; }

		if (isUnlocked)
		{
			// Next/Previous shortcut index
			if (Input.GetKeyDown(KeyCode.KeypadMinus) || Input.GetKeyDown(KeyCode.Plus))
			{
				// Steps one page, wrapping from the first page to the last and back.
				IncrementShortcutIndex(-1);
			}
			else if (Input.GetKeyDown(KeyCode.KeypadPlus) || Input.GetKeyDown(KeyCode.Minus))
			{
				IncrementShortcutIndex(+1);
			}

			// Shortcuts registered for current shortcut index
			if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
			{
				// Digit key j runs column j of the current page; the 0 key uses column 0.
				ActivateShortcut(shortcutIndex, 1);
			}
			else if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
			{
				ActivateShortcut(shortcutIndex, 2);
			}
			else if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
			{
				ActivateShortcut(shortcutIndex, 3);
			}
			else if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
			{
				ActivateShortcut(shortcutIndex, 4);
			}
			else if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
			{
				ActivateShortcut(shortcutIndex, 5);
			}
			else if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
			{
				ActivateShortcut(shortcutIndex, 6);
			}
			else if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
			{
				ActivateShortcut(shortcutIndex, 7);
			}
			else if (Input.GetKeyDown(KeyCode.Keypad8) || Input.GetKeyDown(KeyCode.Alpha8))
			{
				ActivateShortcut(shortcutIndex, 8);
			}
			else if (Input.GetKeyDown(KeyCode.Keypad9) || Input.GetKeyDown(KeyCode.Alpha9))
			{
				ActivateShortcut(shortcutIndex, 9);
			}
			else if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Alpha0))
			{
				ActivateShortcut(shortcutIndex, 0);
			}

			// Force end game
			if (Input.GetKeyDown(KeyCode.F12) && !PersistentUI.Instance.LoadNextLevel())
			{
				// LoadNextLevel returning false means no next level could be loaded, so the demo
				// end screen opens instead.
				PersistentUI.Instance.LoadMenuScene("DemoEndScreen");
			}
		}

		// Runs outside the unlock check so the unlock code can still be typed while cheats are
		// locked.
		UpdateCheatCode();
	}

	/// <summary>
	/// Detaches the listeners added to the generated buttons and to the tile-type button.
	/// </summary>
	private void OnDestroy() {
		
		if (buttonTable != null) {
			foreach (Button b in buttonTable) {
				b.onClick.RemoveAllListeners();
			}
		}

		btnGetTileType.onClick.RemoveAllListeners();
	}

	private void InitializeCheatCodes()
	{
		cheatTable = new Dictionary<string, UnityAction>();

		// Meta - Shows/Enables some features
		// (Cheats just starts spawning items but doesn't visibilize anything)
		cheatTable.Add("iddqd", ToggleCheats);
		// Only has a visible effect while unlocked, because Show does nothing when locked.
		cheatTable.Add("onscreen", ToggleCheatsUI);

		cheatTable.Add("opensesame", UnlockRoom);
		cheatTable.Add("imtooldforthisshit", KillAllEnemies);

		// Wrapped in a lambda because the coroutine needs its cap argument and has to be started
		// through StartCoroutine.
		cheatTable.Add("showmethemoney", () =>
		{
			StartCoroutine(ShowMeTheMoney(1000));
		});

		// Typing the code again raises the gold per bomb press instead of starting a second
		// routine.
		cheatTable.Add("bombclicker", IncrementBombClicker);
	}
	private void InitializeShortcuts()
	{
		// Ten pages of ten slots, one slot per digit key 0–9.
		shortcutTable = new Shortcut[10, 10];

		// Page 0 changes player stats through PlayerData; the negative amount lowers the spirit
		// maximum by one.
		shortcutTable[0, 1] = new Shortcut("Add XP",		 () => { playerData.IncreaseValue(PropertyType.XP, 10); });
		shortcutTable[0, 2] = new Shortcut("Bomb Up",		 () => { playerData.IncreaseValue(PropertyType.BOMB_MAXIMUM, 1); });
		shortcutTable[0, 3] = new Shortcut("Flame Up",		 () => { playerData.IncreaseValue(PropertyType.BOMB_FLAME_COUNT, 1); });
		shortcutTable[0, 4] = new Shortcut("Spirit Max Down", () => { playerData.IncreaseValue(PropertyType.SPECIAL_MANA_MAXIMUM, -1); });
		shortcutTable[0, 5] = new Shortcut("Health Up",		 () => { playerData.IncreaseValue(PropertyType.HEALTH_MAXIMUM, 1); });
		shortcutTable[0, 6] = new Shortcut("Speed Up",		 () => { playerData.IncreaseValue(PropertyType.SPEED, 1); });
		shortcutTable[0, 7] = new Shortcut("Luck Up",		 () => { playerData.IncreaseValue(PropertyType.LUCK, 1); });
		shortcutTable[0, 8] = new Shortcut("Spirit Regen Up",() => { playerData.IncreaseValue(PropertyType.SPECIAL_MANA_REGEN ,1); });
		shortcutTable[0, 9] = new Shortcut("Spirit Max Up",	 () => { playerData.IncreaseValue(PropertyType.SPECIAL_MANA_MAXIMUM, 1); });

		// Page 1 changes run currency on AdventureData instead of on the player.
		shortcutTable[1, 1] = new Shortcut("Add Gold",	  () => { AdventureData.Instance.IncreaseValue(PropertyType.GOLD, 100); });
		shortcutTable[1, 2] = new Shortcut("Add Key",	  () => { AdventureData.Instance.IncreaseValue(PropertyType.KEYS, 1); });
		shortcutTable[1, 3] = new Shortcut("Add Gold Bonus", () => { AdventureData.Instance.IncreaseValue(PropertyType.GOLD_BONUS, 1); });

		// The path and name are joined into a Resources path, e.g. "Items/Active/Special/" +
		// "Colt" gives "Items/Active/Special/Colt", which is equipped with amount 6.
		shortcutTable[2, 1] = new Shortcut("Colt", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "Colt", 6); });
		shortcutTable[2, 2] = new Shortcut("Camouflage", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "Camouflage", 6); });
		shortcutTable[2, 3] = new Shortcut("Shotgun", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "Shotgun", 6); });
		shortcutTable[2, 4] = new Shortcut("Trap", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "Traps", 6); });
		shortcutTable[2, 5] = new Shortcut("Nuclear Bomb", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "NuclearBomb", 6); });
		shortcutTable[2, 6] = new Shortcut("Molotov", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "SpecialMolotov", 6); });
		shortcutTable[2, 7] = new Shortcut("Seeker Bomb", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "SpecialSeekerBomb", 6); });
		shortcutTable[2, 8] = new Shortcut("Nitro Seeker Bomb", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "SpecialNitroSeekerBomb", 6); });
		shortcutTable[2, 9] = new Shortcut("Power Nitro Bomb", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "PowerNitroBomb", 6); });
		shortcutTable[2, 0] = new Shortcut("Tomahawk", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "Tomahawk", 1); });

		shortcutTable[3, 1] = new Shortcut("Power Nitro Barrel", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "BarrelPowerNitro", 6); });
		shortcutTable[3, 2] = new Shortcut("Non Explosive Barrel", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "Barrel", 6); });
		shortcutTable[3, 3] = new Shortcut("ThunderStrike", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "ThunderStrike", 1); });
		shortcutTable[3, 4] = new Shortcut("ThunderStorm", () => { AddEquipment(ACTIVE_SPECIAL_PATH, "ThunderStorm", 1); });

		shortcutTable[3, 5] = new Shortcut("Bomb", () => { AddEquipment(ACTIVE_BOMB_PATH, "Bomb", 1); });
		shortcutTable[3, 6] = new Shortcut("Nitro Bomb", () => { AddEquipment(ACTIVE_BOMB_PATH, "BombNitro", 1); });
		shortcutTable[3, 7] = new Shortcut("Detonator Bomb", () => { AddEquipment(ACTIVE_BOMB_PATH, "BombDetonator", 1); });

		// Looked up by item type through ItemManager instead of by resource path.
		shortcutTable[4, 1] = new Shortcut("Snake Oil", () => { AddEquipment(ItemType.POTION_SNAKE, 0); });
		shortcutTable[4, 2] = new Shortcut("Medkit", () => { AddEquipment(CONSUMABLE_PATH, "Medkit", 1); });
		shortcutTable[4, 3] = new Shortcut("Elixir", () => { AddEquipment(CONSUMABLE_PATH, "Elixir", 1); });
		shortcutTable[4, 4] = new Shortcut("Spirit Syringe", () => { AddEquipment(CONSUMABLE_PATH, "SyringeHealthToSpirit", 1); });
		shortcutTable[4, 5] = new Shortcut("Health Syringe", () => { AddEquipment(CONSUMABLE_PATH, "SyringeSpiritToHealth", 1); });
		shortcutTable[4, 6] = new Shortcut("Bandage", () => { AddEquipment(CONSUMABLE_PATH, "Bandage", 0); });

		shortcutTable[5, 1] = new Shortcut("Jump", () => { AddEquipment(ACTIVE_ABILITY_PATH, "Jump", 0); });
		shortcutTable[5, 2] = new Shortcut("Roll", () => { AddEquipment(ACTIVE_ABILITY_PATH, "Roll", 0); });
		shortcutTable[5, 3] = new Shortcut("BombKick", () => { AddEquipment(PASSIVE_PATH, "BombKick", 0); });

		shortcutTable[6, 1] = new Shortcut("Map", () => { AddEquipment(PASSIVE_PATH, "Map", 0); });
		shortcutTable[6, 2] = new Shortcut("Shaman's Call", () => { AddEquipment(PASSIVE_PATH, "ShamanCall", 0); });
		shortcutTable[6, 3] = new Shortcut("Knife", () => { AddEquipment(PASSIVE_PATH, "Knife", 0); });
		shortcutTable[7, 4] = new Shortcut("Spirit Regen", () => { AddEquipment(PASSIVE_PATH, "SpiritRegen", 0); });
		shortcutTable[6, 5] = new Shortcut("Discount Coupon Red", () => { AddEquipment(PASSIVE_PATH, "DiscountCouponRed", 0); });
		shortcutTable[6, 6] = new Shortcut("Discount Coupon Gold", () => { AddEquipment(PASSIVE_PATH, "DiscountCouponGold", 0); });
		shortcutTable[6, 7] = new Shortcut("Bronze Spirit Amulet", () => { AddEquipment(PASSIVE_PATH, "SpiritAmuletSilver", 1); });
		shortcutTable[6, 8] = new Shortcut("Gold Spirit Amulet", () => { AddEquipment(PASSIVE_PATH, "SpiritAmuletGold", 1); });
		shortcutTable[6, 9] = new Shortcut("Bullet Vest", () => { AddEquipment(PASSIVE_PATH, "BulletVest", 1); });
		shortcutTable[6, 0] = new Shortcut("Flame Vest", () => { AddEquipment(PASSIVE_PATH, "FlameVest", 1); });

		shortcutTable[7, 0] = new Shortcut("Clover", () => { AddEquipment(LOADOUT_PATH, "Clover", 1); });
		// Nuevos pasivos
		shortcutTable[7, 1] = new Shortcut("Horseshoe", () => { AddEquipment(PASSIVE_PATH, "Horseshoe", 1); });
		shortcutTable[7, 2] = new Shortcut("Quickshot", () => { AddEquipment(PASSIVE_PATH, "Quickshot", 1); });
		shortcutTable[7, 3] = new Shortcut("Doubleshot", () => { AddEquipment(PASSIVE_PATH, "Doubleshot", 1); });
		// Nuevos loadouts
		shortcutTable[7, 4] = new Shortcut("GoldBullet", () => { AddEquipment(LOADOUT_PATH, "GoldBullet", 1); });

		shortcutTable[7, 5] = new Shortcut("Spirit Bone", () => { AddEquipment(LOADOUT_PATH, "SpiritBone", 1); });
		shortcutTable[7, 6] = new Shortcut("Dead Man Walking", () => { AddEquipment(LOADOUT_PATH, "DeadManWalking", 1); });
		shortcutTable[7, 7] = new Shortcut("Shorter Bomb Fuse", () => { AddEquipment(LOADOUT_PATH, "ShorterBombFuse", 1); });
		shortcutTable[7, 8] = new Shortcut("Longer Bomb Fuse", () => { AddEquipment(LOADOUT_PATH, "LongerBombFuse", 1); });
		shortcutTable[7, 9] = new Shortcut("CanineRepellant", () => { AddEquipment(LOADOUT_PATH, "CanineRepellant", 1); });
		
		shortcutTable[8, 0] = new Shortcut("AmmoBag", () => { AddEquipment(LOADOUT_PATH, "AmmoBag", 1); });
		shortcutTable[8, 1] = new Shortcut("LoadoutMoonshine", () => { AddEquipment(LOADOUT_PATH, "LoadoutMoonshine", 1); });
		shortcutTable[8, 2] = new Shortcut("GunPowder", () => { AddEquipment(LOADOUT_PATH, "GunPowder", 1); });
		shortcutTable[8, 3] = new Shortcut("LoadoutSeeker", () => { AddEquipment(LOADOUT_PATH, "LoadoutSeeker", 1); });
		shortcutTable[8, 4] = new Shortcut("BlackCoffee", () => { AddEquipment(LOADOUT_PATH, "BlackCoffee", 1); });
		shortcutTable[8, 5] = new Shortcut("Keychain", () => { AddEquipment(LOADOUT_PATH, "Keychain", 1); });
		shortcutTable[8, 6] = new Shortcut("ExtraBomb", () => { AddEquipment(LOADOUT_PATH, "ExtraBomb", 1); });
		shortcutTable[8, 7] = new Shortcut("LegendaryGuns", () => { AddEquipment(LOADOUT_PATH, "LegendaryGuns", 1); });
		shortcutTable[8, 8] = new Shortcut("LoadoutColt", () => { AddEquipment(LOADOUT_PATH, "LoadoutColt", 1); });
		shortcutTable[8, 9] = new Shortcut("LoadoutPowerNitro", () => { AddEquipment(LOADOUT_PATH, "LoadoutPowerNitro", 1); });

		shortcutTable[9, 0] = new Shortcut("LoadoutNuke", () => { AddEquipment(LOADOUT_PATH, "LoadoutNuke", 1); });
		shortcutTable[9, 1] = new Shortcut("LoadoutDetonator", () => { AddEquipment(LOADOUT_PATH, "LoadoutDetonator", 1); });
		shortcutTable[9, 2] = new Shortcut("TrinitysFavorite", () => { AddEquipment(LOADOUT_PATH, "TrinitysBeans", 1); });
		shortcutTable[9, 3] = new Shortcut("LegendaryHat", () => { AddEquipment(LOADOUT_PATH, "LegendaryHat", 1); });
		shortcutTable[9, 4] = new Shortcut("DowsingRod", () => { AddEquipment(LOADOUT_PATH, "DowsingRod", 1); });
		shortcutTable[9, 5] = new Shortcut("SheriffStar", () => { AddEquipment(LOADOUT_PATH, "SheriffStar", 1); });

		shortcutTable[9, 6] = new Shortcut("LightningRod", () => { AddEquipment(PASSIVE_PATH, "LightningRod", 1); });
		shortcutTable[9, 7] = new Shortcut("LightBoots", () => { AddEquipment(PASSIVE_PATH, "LightBoots", 1); });
		shortcutTable[9, 8] = new Shortcut("HorseMedicine", () => { AddEquipment(PASSIVE_PATH, "HorseMedicine", 1); });
		shortcutTable[9, 8] = new Shortcut("RustySafe", () => { AddEquipment(PASSIVE_PATH, "RustySafe", 1); });
		// A step of zero redraws the sheet and title for the current page without moving.
		IncrementShortcutIndex(0);
	}

	/// <summary>
	/// Buttons appear in the container in the order they are added here.
	/// </summary>
	private void InitializeButtons() {

		buttonTable = new List<Button>();

		// Hide button
		buttonTable.Add(InitializeButton("Hide", Hide));


		// FINISH/START THE GAME
		buttonTable.Add(InitializeButton("Jump to Boss", OnJumpToBoss));
		buttonTable.Add(InitializeButton("Next Level", OnNextLevel));
		// Clear Room button
		buttonTable.Add(InitializeButton("Clear Room", OnClearRoom));
		// Clear distructibles button		
		buttonTable.Add(InitializeButton("Clear Distructibles", OnClearDestructibles));
		// Clear Enemies button
		buttonTable.Add(InitializeButton("Clear Enemies", KillAllEnemies));
		// Unlock Room button
		buttonTable.Add(InitializeButton("Open Room", UnlockRoom));
		// Finish Game button
		buttonTable.Add(InitializeButton("Finish Game", FinishGame));
		// Potion(Preset) button
		buttonTable.Add(InitializeButton("Potion", this.Potion));
	}

	private Button InitializeButton(string txt, UnityAction on_click_listener) {

		Button button = UIComponentFactory.Instance.InstantiateButton(txt);
		button.onClick.AddListener(on_click_listener);

		// With navigation mode None, keyboard or gamepad navigation does not move focus onto these
		// buttons.
		button.navigation = new Navigation() {
			mode = Navigation.Mode.None
		};

		// Fixes the preferred width to the button's own size, so the container's layout keeps that
		// width.
		LayoutElement layout = button.gameObject.AddComponent<LayoutElement>();
		layout.preferredWidth = ((RectTransform) button.transform).sizeDelta.x;

		// Passing false keeps the button's local layout values instead of its world position.
		button.transform.SetParent(buttonContainer, false);
		return button;
	}

	private IEnumerator Show()
	{
		// When locked, the coroutine ends at once and leaves the canvas unchanged.
		if (isUnlocked)
		{
			int frames = 0;

			internalShowUI = true;
			canvas.enabled = true;
			Cursor.visible = true;

			// Wait until InControlInputModule is properly initialised
			while (inControlInputModule == null && frames < 60)
			{
				inControlInputModule = EventSystem.current.GetComponent<InControlInputModule>();
				if (inControlInputModule == null)
				{
					frames++;
					yield return null;
				}
			}

			if(inControlInputModule == null) {
				throw new NotSupportedException();
			}

			inControlInputModule.allowMouseInput = true;
		}
	}
	private void Hide()
	{
		internalShowUI = false;
		canvas.enabled = false;

		// In the editor the cursor stays visible after hiding.
		if(!Application.isEditor) {
			Cursor.visible = false;
		}

		if (inControlInputModule != null)
		{
			inControlInputModule.allowMouseInput = false;
		}
	}

	private void OnJumpToBoss()
	{
		// Only the first boss room in RoomTable is used; the Game scene is reloaded after leaving
		// the current room, and nothing happens if there is no boss room.
		foreach (Room room in LevelManager.Instance.CurrentLevel.RoomTable)
		{
			if (room.ItIsBossRoom)
			{
				LevelManager.Instance.CurrentRoom.ExitRoom(room);
				SceneManager.LoadScene("Game");
				break;
			}
		}
	}
	private void OnNextLevel()
	{
		if (!PersistentUI.Instance.LoadNextLevel())
		{
			PersistentUI.Instance.LoadMenuScene("DemoEndScreen");
		}
	}
	private void OnClearRoom()
	{
		OnClearDestructibles();
		KillAllEnemies();
	}
	private void OnClearDestructibles()
	{
		// Skips empty spawners and spawners with no live instance, and disposes only tiles marked
		// DESTRUCTIBLE.
		TileGrid tileGrid = LevelManager.Instance.CurrentRoom.MainGrid;
		foreach (TileSpawner tileSpawner in tileGrid.TileSpawnerTable)
		{
			if (tileSpawner == null || tileSpawner.Instance == null)
			{
				continue;
			}

			if (tileSpawner.TileType == TileType.DESTRUCTIBLE)
			{
				tileSpawner.Instance.GetComponent<TileGridBehaviour>().Dispose();
			}
		}
	}
	private void IncrementShortcutIndex(int increment)
	{
		// Callers pass -1, 0 or +1, and the wrap checks rely on single steps: with 10 pages, -1
		// becomes 9 and 10 becomes 0.
		shortcutIndex += increment;
		if (shortcutIndex < 0)
		{
			shortcutIndex = shortcutTable.GetLength(0) - 1;
		}
		else if (shortcutIndex == shortcutTable.GetLength(0))
		{
			shortcutIndex = 0;
		}

		string cheats = string.Empty;
		// Builds one line per filled slot, e.g. "Add XP [KEY 1]".
		for (int j = 0; j < 10; j++)
		{
			Shortcut shortcut = shortcutTable[shortcutIndex, j];
			if (shortcut != null)
			{
				cheats += (shortcut.description + " [KEY " + j + "]" + "\n");
			}
		}
		cheatSheet.text = cheats.Substring(0, cheats.Length);
		SetCheatsTitle(shortcutIndex);
	}
	private void ActivateShortcut(int i, int j)
	{
		Shortcut shortcut = shortcutTable[i, j];
		if (shortcut != null)
		{
			shortcut.action();
		}
	}

	private void SetCheatsTitle(int i) {
		// Falls back to an empty title when the page has no entry; the title is always upper-cased
		// with a trailing line break.
		string title = i < cheatTitlesTextArray.Count ? cheatTitlesTextArray[i] : string.Empty;
		cheatTitle.text = (title + " \n").ToUpper();
	}

	private void LoadUpgradesScreen()
	{
		// Destroys this object's child UI before the upgrade screen scene loads.
		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}
		SceneManager.LoadScene("UpgradeScreen");
	}

	private void UpdateCheatCode()
	{
		bool mustRemoveCheat = true;
		// inputString holds only the characters typed this frame, usually none or one.
		string input = Input.inputString;
		char keyInputChar;
		string currentCheatCode;
		// Example: typing "i", "d", "d", "q", "d" over several frames keeps each prefix, because
		// "iddqd" starts with it; the last character makes an exact match, which runs ToggleCheats
		// and clears the buffer. A character that starts no code, such as "x", clears the buffer.
		for (int i = 0; i < input.Length; i++)
		{
			keyInputChar = input[i];

			cheatCode.Append(keyInputChar);
			currentCheatCode = cheatCode.ToString();
			foreach (KeyValuePair<string, UnityAction> item in cheatTable)
			{
				// An exact match runs the action and stops the search, so the buffer is cleared
				// below.
				if (item.Key.Equals(currentCheatCode))
				{
					Debug.Log("Cheat code match: " + currentCheatCode);
					mustRemoveCheat = true;

					item.Value();
					break;
				}
				else if (item.Key.StartsWith(currentCheatCode))
				{
					mustRemoveCheat = false;
				}
			}

			if (mustRemoveCheat)
			{
				cheatCode.Remove(0, cheatCode.Length);
			}
		}
	}

	private void ToggleCheats()
	{
		// Flips unlock in both directions; the cursor is made visible either way.
		isUnlocked = !isUnlocked;
		Cursor.visible = true;
	}
	private void ToggleCheatsUI()
	{
		// internalShowUI is the shared visible flag, so this matches whatever state Show or Hide
		// last set.
		if (internalShowUI)
		{
			Hide();
		}
		else
		{
			StartCoroutine(Show());
		}
	}
	private void UnlockRoom()
	{
		LevelManager.Instance.CurrentRoom.Unlock();
	}
	private void KillAllEnemies()
	{
		Enemy[] enemies = FindObjectsOfType<Enemy>();

		// Enemies are killed only in Adventure games; in any other game type this does nothing.
		if (GameManager.Instance.GameType == GameType.Adventure)
		{
			if (LevelManager.Instance.CurrentRoom.Path == "Levels/level4/rooms/church_interior/church_interior.json")
			{
				foreach (Enemy enemy in enemies)
				{
					enemy.Die();
				}
			}
			else if (LevelManager.Instance.CurrentRoom.Path == @"Levels\level4\rooms\boss\church_exterior\")
			{
				// In the church exterior, each call kills only the enemies standing in the first
				// remaining zone's play area and then drops that zone, so successive calls clear
				// the middle, left and right zones in turn.
				ChurchExterior churchExterior = FindObjectOfType<ChurchExterior>();

				if (zones == null)
				{
					zones = new List<ChurchExteriorZone>() { churchExterior.zoneMiddle, churchExterior.zoneLeft, churchExterior.zoneRight };
				}

				foreach (Enemy enemy in enemies)
				{
					if (zones[0].playArea.Contains(enemy.Tile))
					{
						enemy.Die();
					}
				}
				zones.Remove(zones[0]);
			}
			else if (LevelManager.Instance.BossRoomTileset == null)
			{
				foreach (Enemy enemy in enemies)
				{
					enemy.Die();
				}
			}
			else
			{
				foreach (Enemy enemy in enemies)
				{
					enemy.Die();
				}
			}
		}
	}

	/// <summary>
	/// Adds 1 gold every quarter second until gold reaches the cap; e.g. from 990 to 1000 takes 10
	/// steps, about 2.5 seconds, and at or above the cap it ends at once.
	/// </summary>
	private IEnumerator ShowMeTheMoney(int cap)
	{
		while ((int)(AdventureData.Instance.Gold) < cap)
		{
			AdventureData.Instance.IncreaseValue(PropertyType.GOLD, 1);
			yield return new WaitForSeconds(0.25f);
		}
	}

	private void IncrementBombClicker()
	{
		// Only the first call starts the routine; later calls raise the amount it adds, e.g. three
		// calls give 3 gold per bomb press.
		if (bombClickerCount == 0)
		{
			StartCoroutine(BombClickerRoutine());
		}
		bombClickerCount += 1;
		Debug.Log("Current BombClicker count: " + bombClickerCount);
	}
	private IEnumerator BombClickerRoutine()
	{
		Player player = LevelManager.Instance.Player;
		// Runs every frame for as long as this component lives and reads bombClickerCount live, so
		// later increments apply at once.
		while (true)
		{
			if (player.PlayerActions.UseBombWasPressed)
			{
				AdventureData.Instance.IncreaseValue(PropertyType.GOLD, bombClickerCount);
			}
			yield return null;
		}
	}
	private void AddEquipment(string path, string name, int amount)
	{
		// The resource path is the folder constant followed by the item name.
		playerData.EquipItem(Resources.Load<EquipableItem>(path + name), amount);
	}
	private void AddEquipment(ItemType item_type, int amount) {
		playerData.EquipItem(ItemManager.Instance.GetItem(item_type) as EquipableItem, amount);
	}


	/// <summary>
	/// Temporal / HACK
	/// </summary>

	private void OnGetTileType()
	{
		// Reads the typed coordinates with int.Parse, which throws on empty or non-numeric text.
		this.tileTypeField.text = LevelManager.Instance.CurrentRoom.GetTileType(int.Parse(this.xField.text), int.Parse(this.yField.text), true).ToString();
	}

	private void OnGetPlayerTileType()
	{
		Player player = LevelManager.Instance.Player;
		// Copies the player's tile into the coordinate fields so the Get button can query the same
		// tile again.
		this.xField.text = player.Tile.x.ToString();
		this.yField.text = player.Tile.y.ToString();
		this.tileTypeField.text = player.GetTileType().ToString();
	}

	private void FinishGame()
	{
		// Raises GAME_FINISHED through GameManager with no payload.
		GameManager.Instance.HandleGameEvent(GameEventType.GAME_FINISHED, null);
	}
	private void Potion () {
		ItemManager.Instance.GetItem(ItemType.POTION_SNAKE);
	}
}
