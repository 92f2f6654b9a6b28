/*
 * Lets the player rebind keys through six InputHandler fields. Each field is loaded from the
 * session settings on enable and wired to shared begin and select callbacks, plus an end callback
 * of its own that writes the new keys back to the settings. Only one field captures input at a
 * time, and the back and select buttons stay off until that capture ends. A key picked in one
 * field is deselected from the first other field that held it. On disable every field's selection
 * is written to the settings, saved and applied to the default action set bindings.
 */
using UnityEngine;
using Utility.Localization;
using InControl;

public class ConfigureControlsPage : DialogPage
{
	public InputHandler movementField;
	public InputHandler bombField;
	public InputHandler specialField;
	public InputHandler abilityField;
	public InputHandler consumableField;
	public InputHandler timerField;
	
	/// <summary>
	/// The field currently capturing a key, or null when none is; OnBeginInput sets it and
	/// OnEndInput clears it.
	/// </summary>
	private InputHandler inputReceiver;
	/// <summary>
	/// All six fields, built at the end of OnEnable; OnInputSelected and IsWaitingForInput walk
	/// this table.
	/// </summary>
	private InputHandler[] inputHandlerTable;

	/// <summary>
	/// Rejects modifiers, Escape, F1 to F12, Insert, Delete, Home, End, the page keys, Backspace,
	/// Tab, the lock keys and both Enter keys; any other key is accepted.
	/// </summary>
	public static bool IsValidKey(Key key)
	{
		switch (key)
		{
			case Key.Shift:
			case Key.Alt:
			case Key.Command:
			case Key.Control:
			case Key.LeftShift:
			case Key.LeftAlt:
			case Key.LeftControl:
			case Key.RightShift:
			case Key.RightAlt:
			case Key.RightControl:
			case Key.Escape:
			case Key.F1:
			case Key.F2:
			case Key.F3:
			case Key.F4:
			case Key.F5:
			case Key.F6:
			case Key.F7:
			case Key.F8:
			case Key.F9:
			case Key.F10:
			case Key.F11:
			case Key.F12:
			case Key.Insert:
			case Key.Delete:
			case Key.Home:
			case Key.End:
			case Key.PageUp:
			case Key.PageDown:
			case Key.Backspace:
			case Key.Tab:
			case Key.AltGr:
			case Key.CapsLock:
			case Key.Return:
			case Key.Numlock:
			case Key.PadEnter:
				return false;
		}
		return true;
	}
	public static bool IsInvalidKey(Key key) { return !IsValidKey(key); }
	protected override void OnEnable()
	{
		// This page drives the back and select buttons itself through
		// Enable/DisableBackAndSelectButtons, so both toggles are turned off before base.OnEnable
		// runs.
		toggleBackButton = false;
		toggleSelectButton = false;
		base.OnEnable();
		
		movementField.Initialize(GALNOTIA.Session.Settings.MovementKeys);
		movementField.OnBeginInput.AddListener(OnBeginInput);
		movementField.OnInputSelected.AddListener(OnInputSelected);
		movementField.OnEndInput.AddListener(OnMovementKeysChanged);
		
		// Single-key actions are wrapped in a one-element array so every field is initialised the
		// same way; their end callbacks read the key back from element 0.
		bombField.Initialize(new Key[]{GALNOTIA.Session.Settings.BombKey});
		bombField.OnBeginInput.AddListener(OnBeginInput);
		bombField.OnInputSelected.AddListener(OnInputSelected);
		bombField.OnEndInput.AddListener(OnBombKeyChanged);
		
		specialField.Initialize(new Key[]{GALNOTIA.Session.Settings.SpecialKey});
		specialField.OnBeginInput.AddListener(OnBeginInput);
		specialField.OnInputSelected.AddListener(OnInputSelected);
		specialField.OnEndInput.AddListener(OnSpecialKeyChanged);
		
		abilityField.Initialize(new Key[]{GALNOTIA.Session.Settings.AbilityKey});
		abilityField.OnBeginInput.AddListener(OnBeginInput);
		abilityField.OnInputSelected.AddListener(OnInputSelected);
		abilityField.OnEndInput.AddListener(OnAbilityKeyChanged);
		
		consumableField.Initialize(new Key[]{GALNOTIA.Session.Settings.ConsumableKey});
		consumableField.OnBeginInput.AddListener(OnBeginInput);
		consumableField.OnInputSelected.AddListener(OnInputSelected);
		consumableField.OnEndInput.AddListener(OnConsumableKeyChanged);
		
		timerField.Initialize(GALNOTIA.Session.Settings.TimerKeys);
		timerField.OnBeginInput.AddListener(OnBeginInput);
		timerField.OnInputSelected.AddListener(OnInputSelected);
		timerField.OnEndInput.AddListener(OnTimerKeysChanged);
		
		// Built after the fields are wired and before UpdateBackAndSelectButton, which iterates
		// this table and would meet a null array on the first enable if called earlier.
		inputHandlerTable = new InputHandler[]{movementField, bombField, specialField, abilityField, consumableField, timerField};
		UpdateBackAndSelectButton();
	}
	protected override void OnDisable()
	{
		base.OnDisable();
		movementField.OnBeginInput.RemoveListener(OnBeginInput);
		movementField.OnInputSelected.RemoveListener(OnInputSelected);
		movementField.OnEndInput.RemoveListener(OnMovementKeysChanged);
		
		bombField.OnBeginInput.RemoveListener(OnBeginInput);
		bombField.OnInputSelected.RemoveListener(OnInputSelected);
		bombField.OnEndInput.RemoveListener(OnBombKeyChanged);
		
		specialField.OnBeginInput.RemoveListener(OnBeginInput);
		specialField.OnInputSelected.RemoveListener(OnInputSelected);
		specialField.OnEndInput.RemoveListener(OnSpecialKeyChanged);
		
		abilityField.OnBeginInput.RemoveListener(OnBeginInput);
		abilityField.OnInputSelected.RemoveListener(OnInputSelected);
		abilityField.OnEndInput.RemoveListener(OnAbilityKeyChanged);
		
		consumableField.OnBeginInput.RemoveListener(OnBeginInput);
		consumableField.OnInputSelected.RemoveListener(OnInputSelected);
		consumableField.OnEndInput.RemoveListener(OnConsumableKeyChanged);
		
		timerField.OnBeginInput.RemoveListener(OnBeginInput);
		timerField.OnInputSelected.RemoveListener(OnInputSelected);
		timerField.OnEndInput.RemoveListener(OnTimerKeysChanged);
		
		// Each end callback already stored its own setting; this pass copies all six again before
		// Save, the only save in this page. The single-key fields need at least one selected key
		// at index 0.
		GALNOTIA.Session.Settings.MovementKeys = GetKeyTable(movementField.SelectedKeyTable);
		GALNOTIA.Session.Settings.BombKey = bombField.SelectedKeyTable[0].Key;
		GALNOTIA.Session.Settings.SpecialKey = specialField.SelectedKeyTable[0].Key;
		GALNOTIA.Session.Settings.AbilityKey = abilityField.SelectedKeyTable[0].Key;
		GALNOTIA.Session.Settings.ConsumableKey = consumableField.SelectedKeyTable[0].Key;
		GALNOTIA.Session.Settings.TimerKeys = GetKeyTable(timerField.SelectedKeyTable);
		GALNOTIA.Session.Settings.Save();
		InControlDeviceManager.UpdateDefaultActionSetBindings();
	}
	private void OnBeginInput(InputHandler input_handler)
	{
		// The first field to begin capture claims the page; a second begin while one is active is
		// logged and dropped, and the first stays the receiver.
		if (inputReceiver == null)
		{
			inputReceiver = input_handler;
			DisableBackAndSelectButtons();
		}
		else
			Debug.LogWarning("Input receiver change while previous receiver has not completed receiving new input key! Ignored!");
	}
	private void OnInputSelected(InputHandler sender, Key key)
	{
		// The sender is skipped so it keeps the key it just took, and the loop stops at the first
		// other field that reports releasing the key, so at most one other field loses it.
		foreach (InputHandler current in inputHandlerTable)
		{
			if (current == sender)
				continue;
			
			if (current.DeselectKey(key))
				break;
		}
	}
	private void OnEndInput(InputHandler sender)
	{
		// Each key-changed callback calls this after storing its setting; it frees the receiver
		// and re-checks every field before the buttons come back.
		inputReceiver = null;
		UpdateBackAndSelectButton();
	}
	private void OnMovementKeysChanged(InputHandler input_handler)
	{
		GALNOTIA.Session.Settings.MovementKeys = GetKeyTable(input_handler.SelectedKeyTable);
		OnEndInput(input_handler);
	}
	private void OnBombKeyChanged(InputHandler input_handler)
	{
		GALNOTIA.Session.Settings.BombKey = input_handler.SelectedKeyTable[0].Key;
		OnEndInput(input_handler);
	}
	private void OnSpecialKeyChanged(InputHandler input_handler)
	{
		GALNOTIA.Session.Settings.SpecialKey = input_handler.SelectedKeyTable[0].Key;
		OnEndInput(input_handler);
	}
	private void OnAbilityKeyChanged(InputHandler input_handler)
	{
		GALNOTIA.Session.Settings.AbilityKey = input_handler.SelectedKeyTable[0].Key;
		OnEndInput(input_handler);
	}
	private void OnConsumableKeyChanged(InputHandler input_handler)
	{
		GALNOTIA.Session.Settings.ConsumableKey = input_handler.SelectedKeyTable[0].Key;
		OnEndInput(input_handler);
	}
	private void OnTimerKeysChanged(InputHandler input_handler)
	{
		GALNOTIA.Session.Settings.TimerKeys = GetKeyTable(input_handler.SelectedKeyTable);
		OnEndInput(input_handler);
	}
	/// <summary>
	/// Strips each KeyInfo down to its Key, keeping the order; an empty table gives an empty array.
	/// </summary>
	private Key[] GetKeyTable(KeyInfo[] key_info_table)
	{
		Key[] table = new Key[key_info_table.Length];
		for (int i = 0; i < key_info_table.Length; i++)
			table[i] = key_info_table[i].Key;
		return table;
	}
	private void UpdateBackAndSelectButton()
	{
		if (IsWaitingForInput())
			DisableBackAndSelectButtons();
		
		else
			EnableBackAndSelectButtons();
	}
	private void EnableBackAndSelectButtons()
	{
		PersistentUI.Instance.buttonBack.Enable(InControlDeviceManager.DefaultActionSet.CancelAction, new I2LocalizationTerm("BACK"), OnBack);
		PersistentUI.Instance.buttonSelect.Enable(InControlDeviceManager.DefaultActionSet.SubmitAction, new I2LocalizationTerm("SELECT"), null);
	}
	private void DisableBackAndSelectButtons()
	{
		PersistentUI.Instance.buttonBack.Disable();
		PersistentUI.Instance.buttonSelect.Disable();
	}
	protected override void OnBack(InControlButton sender)
	{
		// Back does nothing while any field is still capturing a key; otherwise the buttons are
		// switched off before NextPage is called with no target page.
		if (IsWaitingForInput())
		{
			Debug.Log("Waiting for input");
			return;
		}
		
		DisableBackAndSelectButtons();
		NextPage(null);
	}
	private bool IsWaitingForInput()
	{
		foreach (InputHandler current in inputHandlerTable)
		{
			if (current.IsWaitingForInput)
				return true;
		}
		return false;
	}
}
