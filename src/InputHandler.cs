/*
 * Lets the player rebind a control by capturing a sequence of keys, one per entry of inputLabels.
 * Initialize maps the current Key values to KeyInfo entries and shows them as an upper-case,
 * comma-separated list. Submitting starts capture, turns off UI navigation events and shows the
 * first label. Update then fills the table one pressed key at a time, flashing the text red for
 * keys ConfigureControlsPage rejects. When the table is full it redraws the list, raises
 * OnEndInput and restores navigation a frame later.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using InControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputHandler : Selectable, ISubmitHandler, IEventSystemHandler
{
	public class InputHandlerEvent : UnityEvent<InputHandler>
	{
	}

	public class InputSelectedEvent : UnityEvent<InputHandler, Key>
	{
	}

	public Text inputField;
	/// <summary>
	/// Set while capture runs; cleared when the last key is taken or the handler is disabled.
	/// </summary>
	public bool itIsWaitingForInput;
	public string[] inputLabels = new string[]
	{
		"Press any key"
	};
	/// <summary>
	/// Slot of SelectedKeyTable that the next captured key fills; OnSubmit resets it to 0.
	/// </summary>
	private int inputIndex;
	private InputHandler.InputHandlerEvent onBeginInput;
	private InputHandler.InputHandlerEvent onEndInput;
	private InputHandler.InputSelectedEvent onInputSelected;
	/// <summary>
	/// Text colour at Awake, restored after the red flash.
	/// </summary>
	private Color inputFieldColor;
	/// <summary>
	/// Running flash coroutine, kept so a new invalid key restarts the flash instead of starting a
	/// second one.
	/// </summary>
	private Coroutine invalidRoutine;

	public KeyInfo[] SelectedKeyTable { get; private set; }

	public bool IsWaitingForInput
	{
		get
		{
			KeyInfo[] selectedKeyTable = this.SelectedKeyTable;
			for (int i = 0; i < selectedKeyTable.Length; i++)
			{
				KeyInfo keyInfo = selectedKeyTable[i];
				// A slot holding Key.None counts as unbound, so this reports waiting even when no
				// capture is running.
				if (keyInfo.Key == Key.None)
				{
					return true;
				}
			}
			return this.itIsWaitingForInput;
		}
	}

	/// <summary>
	/// The events are created on first access; the handler's own invoke sites skip events that
	/// nobody has requested.
	/// </summary>
	public InputHandler.InputHandlerEvent OnBeginInput
	{
		get
		{
			if (this.onBeginInput == null)
			{
				this.onBeginInput = new InputHandler.InputHandlerEvent();
			}
			return this.onBeginInput;
		}
	}

	public InputHandler.InputHandlerEvent OnEndInput
	{
		get
		{
			if (this.onEndInput == null)
			{
				this.onEndInput = new InputHandler.InputHandlerEvent();
			}
			return this.onEndInput;
		}
	}

	public InputHandler.InputSelectedEvent OnInputSelected
	{
		get
		{
			if (this.onInputSelected == null)
			{
				this.onInputSelected = new InputHandler.InputSelectedEvent();
			}
			return this.onInputSelected;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.inputFieldColor = this.inputField.color;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (this.itIsWaitingForInput)
		{
			this.itIsWaitingForInput = false;
			// Capture turned navigation events off, so a disable in the middle of capture must
			// turn them back on.
			EventSystem.current.sendNavigationEvents = true;
		}
	}

	public void Update()
	{
		if (this.itIsWaitingForInput && Input.anyKeyDown)
		{
			// More than one key can be pressed in the same frame; each pressed key fills the next
			// slot in KeyList order until the table is full.
			foreach (KeyInfo keyInfo in KeyInfo.KeyList)
			{
				if (keyInfo.IsPressed)
				{
					// An invalid key ends the whole frame's scan, so keys after it in KeyList are
					// ignored this frame.
					if (ConfigureControlsPage.IsInvalidKey(keyInfo.Key))
					{
						if (this.invalidRoutine != null)
						{
							base.StopCoroutine(this.invalidRoutine);
						}
						this.invalidRoutine = base.StartCoroutine(this.InvalidRoutine());
						return;
					}
					// Post-increment puts the key in the current slot and then advances. With two
					// labels, the first key fills slot 0 and the prompt switches to
					// inputLabels[1]; the second fills slot 1 and ends capture.
					this.SelectInput(keyInfo, this.inputIndex++);
					if (this.inputIndex == this.SelectedKeyTable.Length)
					{
						this.itIsWaitingForInput = false;
						// Replaces the prompt with the list built from the completed table.
						this.SetSelectedKeyTable(this.SelectedKeyTable);
						if (this.onEndInput != null)
						{
							this.onEndInput.Invoke(this);
						}
						// ReactivateNavigationEvents waits one frame, so navigation stays off for
						// the rest of the frame in which the last key was pressed.
						base.StartCoroutine(this.ReactivateNavigationEvents());
						return;
					}
					else
					{
						this.inputField.text = this.inputLabels[this.inputIndex];
					}
				}
			}
		}
	}

	public void Initialize(Key[] selected_key_table)
	{
		// Every key slot needs a prompt label, so the counts must match.
		if (this.inputLabels.Length != selected_key_table.Length)
		{
			throw new NotSupportedException();
		}
		KeyInfo[] array = new KeyInfo[selected_key_table.Length];
		for (int i = 0; i < array.Length; i++)
		{
			KeyInfo[] keyList = KeyInfo.KeyList;
			for (int j = 0; j < keyList.Length; j++)
			{
				KeyInfo keyInfo = keyList[j];
				// A key that is absent from KeyList leaves its slot at the array default.
				if (keyInfo.Key == selected_key_table[i])
				{
					array[i] = keyInfo;
					break;
				}
			}
		}
		this.SetSelectedKeyTable(array);
	}

	public bool DeselectKey(Key key)
	{
		for (int i = 0; i < this.SelectedKeyTable.Length; i++)
		{
			if (this.SelectedKeyTable[i].Key == key)
			{
				// Only the first matching slot is cleared; it gets KeyList[0] and the list text is
				// redrawn.
				this.SelectedKeyTable[i] = KeyInfo.KeyList[0];
				this.SetSelectedKeyTable(this.SelectedKeyTable);
				return true;
			}
		}
		return false;
	}

	public void OnSubmit(BaseEventData eventData)
	{
		this.inputIndex = 0;
		// Capture starts from slot 0; existing entries stay until they are overwritten.
		this.inputField.text = this.inputLabels[0];
		this.itIsWaitingForInput = true;
		EventSystem.current.sendNavigationEvents = false;
		if (this.onBeginInput != null)
		{
			this.onBeginInput.Invoke(this);
		}
	}

	private void SelectInput(KeyInfo key_info, int key_index)
	{
		// Earlier slots of this capture that already hold the same key get KeyList[0], so the key
		// is not bound twice. For example, with slot 0 holding A, capturing A again for slot 1
		// resets slot 0.
		for (int i = 0; i < key_index; i++)
		{
			if (this.SelectedKeyTable[i].Key == key_info.Key)
			{
				this.SelectedKeyTable[i] = KeyInfo.KeyList[0];
			}
		}
		this.SelectedKeyTable[key_index] = key_info;
		if (this.onInputSelected != null)
		{
			this.onInputSelected.Invoke(this, key_info.Key);
		}
	}

	private void SetSelectedKeyTable(KeyInfo[] selected_key_table)
	{
		if (this.inputField == null)
		{
			// Without an assigned inputField, a Text on the same object is used.
			this.inputField = base.GetComponent<Text>();
		}
		this.inputField.text = string.Empty;
		// For example, Up then Left gives "UP, LEFT"; no separator follows the last entry.
		for (int i = 0; i < selected_key_table.Length; i++)
		{
			this.inputField.text += this.GetKeyName(selected_key_table[i]).ToUpper();
			if (i < selected_key_table.Length - 1)
			{
				this.inputField.text += ", ";
			}
		}
		this.SelectedKeyTable = selected_key_table;
	}

	private string GetKeyName(KeyInfo key_info)
	{
		switch (key_info.Key)
		{
		case Key.None:
			// Key.None shows as "???" to mark an unbound slot. Arrow keys get short names and
			// every other key uses KeyInfo.Name.
			return "???";
		case Key.DownArrow:
			return "Down";
		case Key.LeftArrow:
			return "Left";
		case Key.RightArrow:
			return "Right";
		case Key.UpArrow:
			return "Up";
		default:
			return key_info.Name;
		}
	}

	private IEnumerator ReactivateNavigationEvents()
	{
		yield return null;
		EventSystem.current.sendNavigationEvents = true;
		yield break;
	}

	private IEnumerator InvalidRoutine()
	{
		// Red lasts 0.1 s. Clearing invalidRoutine afterwards means Update has no finished
		// coroutine to stop.
		this.inputField.color = Color.red;
		yield return new WaitForSeconds(0.1f);
		this.inputField.color = this.inputFieldColor;
		this.invalidRoutine = null;
		yield break;
	}
}
