/*
 * A selectable left/right value picker that holds a list of PagerItems, shows the selected one's
 * text in value and steps through the list on horizontal move events. It sets the two
 * PagerButtons' looks to match its own selection state. With itRequiresSubmit set, a change is
 * reported through OnValueChanged only on submit and is reverted on deselect; without it, each
 * step is reported at once. The Initialize overloads build the list from items, strings, an
 * integer range or any values, and all of them end in the PagerItem[] overload.
 */
using System;
using System.Collections.Generic;
using Utility.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Pager : Selectable, ISubmitHandler, IEventSystemHandler
{
	public class PagerValueChanged : UnityEvent<int>
	{
	}

	public PagerButton buttonLeft;
	public PagerButton buttonRight;
	public Text value;
	public Text label;
	public bool itRequiresSubmit = true;
	private List<PagerItem> valueTable;
	/// <summary>
	/// Last committed index; deselect returns to it when submit is required.
	/// </summary>
	private int initialValueIndex;
	private int valueIndex;
	/// <summary>
	/// Last state from DoStateTransition, copied onto whichever arrow buttons are usable.
	/// </summary>
	private CoreTaf.SelectionState currentState;
	private Pager.PagerValueChanged onValueChanged;

	public int SelectedIndex
	{
		get
		{
			return this.valueIndex;
		}
		set
		{
			// An out-of-range index is ignored and the current one is kept.
			if (-1 < value && value < this.valueTable.Count)
			{
				this.valueIndex = value;
				this.UpdateState();
			}
		}
	}

	public PagerItem SelectedItem
	{
		get
		{
			// Throws when called before Initialize or when the list is empty.
			return this.valueTable[this.valueIndex];
		}
	}

	public object SelectedValue
	{
		get
		{
			return this.valueTable[this.valueIndex].Value;
		}
	}

	public Pager.PagerValueChanged OnValueChanged
	{
		get
		{
			if (this.onValueChanged == null)
			{
				this.onValueChanged = new Pager.PagerValueChanged();
			}
			return this.onValueChanged;
		}
	}

	public void Initialize(PagerItem[] value_table, int value_index)
	{
		// The shown index and the committed index both start at value_index, which is not
		// range-checked here.
		this.initialValueIndex = (this.valueIndex = value_index);
		// Copies the items into a new list, so InsertValue never changes the caller's array.
		this.valueTable = new List<PagerItem>(value_table);
		// The pager is interactable only with at least one item.
		this.interactable = (this.valueTable != null && 0 < this.valueTable.Count);
		this.UpdateState();
	}

	public void Initialize(string[] value_table, int value_index)
	{
		PagerItem[] array = new PagerItem[value_table.Length];
		for (int i = 0; i < value_table.Length; i++)
		{
			array[i] = new PagerItem(value_table[i]);
		}
		this.Initialize(array, value_index);
	}

	public void Initialize(int lower_bounds, int upper_bounds, int selected_value)
	{
		// The bounds may come in either order and are swapped so the list runs upward. For
		// example, (5, 2, 3) gives 2, 3, 4, 5 with index 1.
		int num = upper_bounds - lower_bounds;
		if (num < 0)
		{
			int num2 = lower_bounds;
			lower_bounds = upper_bounds;
			upper_bounds = num2;
			num *= -1;
		}
		num++;
		this.valueTable = new List<PagerItem>(num);
		for (int i = 0; i < num; i++)
		{
			this.valueTable.Add(new PagerItem(lower_bounds));
			// If selected_value lies outside the range, valueIndex keeps whatever value it had
			// before.
			if (lower_bounds == selected_value)
			{
				this.valueIndex = i;
			}
			lower_bounds++;
		}
		// Goes through the array overload so the committed index, interactability and display are
		// set the same way.
		this.Initialize(this.valueTable.ToArray(), this.valueIndex);
	}

	public void Initialize<T>(int value_index, params T[] value_table)
	{
		this.valueTable = new List<PagerItem>(value_table.Length);
		for (int i = 0; i < value_table.Length; i++)
		{
			this.valueTable.Add(new PagerItem(value_table[i]));
		}
		this.Initialize(this.valueTable.ToArray(), value_index);
	}

	public void InsertValue(string value_to_insert, int index)
	{
		if (this.valueTable == null)
		{
			return;
		}
		// valueIndex is not adjusted, so after an insert at or before it the same index points at
		// a different item. UpdateState then redraws the text for the selected index.
		this.valueTable.Insert(index, new PagerItem(value_to_insert));
		this.value.text = this.valueTable[index].ToString();
		this.UpdateState();
	}

	public override void OnMove(AxisEventData eventData)
	{
		base.OnMove(eventData);
		// Steps happen only inside the list; a move past either end does nothing.
		if (eventData.moveDir == MoveDirection.Left)
		{
			if (0 < this.valueIndex)
			{
				this.ChangeValue(-1, this.buttonLeft);
			}
		}
		else if (eventData.moveDir == MoveDirection.Right && this.valueIndex < this.valueTable.Count - 1)
		{
			this.ChangeValue(1, this.buttonRight);
		}
	}

	private void ChangeValue(int increment, PagerButton button)
	{
		this.valueIndex += increment;
		this.UpdateState();
		// Briefly presses the arrow in the direction of the move, for example buttonLeft when
		// moving left.
		button.SetPressed();
		AudioManager.Instance.Play(AudioTrigger.UI_HOVER);
		// In submit mode the change waits for OnSubmit; otherwise every step is reported at once.
		if (!this.itRequiresSubmit)
		{
			this.OnValueChanged.Invoke(this.valueIndex);
		}
	}

	protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
	{
		base.DoStateTransition(state, instant);
		// Only Normal and Highlighted redraw the arrows. Disabled is stored but returns before
		// UpdateState, and every other state, such as Pressed, is ignored.
		switch (state)
		{
		case Selectable.SelectionState.Normal:
			this.currentState = CoreTaf.SelectionState.Normal;
			break;
		case Selectable.SelectionState.Highlighted:
			this.currentState = CoreTaf.SelectionState.Highlighted;
			break;
		case Selectable.SelectionState.Disabled:
			this.currentState = CoreTaf.SelectionState.Disabled;
			return;
		default:
			return;
		}
		this.UpdateState();
	}

	private void UpdateState()
	{
		// While the pager is not interactable nothing is redrawn, so the last text and arrow
		// states remain.
		if (this.interactable)
		{
			// With fewer than two items both arrows are off; with no list at all there is no text
			// to show either.
			if (this.valueTable == null || this.valueTable.Count < 2)
			{
				this.buttonLeft.SetSelectionState(CoreTaf.SelectionState.Disabled);
				this.buttonRight.SetSelectionState(CoreTaf.SelectionState.Disabled);
				if (this.valueTable == null)
				{
					return;
				}
			}
			else if (this.valueIndex == 0)
			{
				this.buttonLeft.SetSelectionState(CoreTaf.SelectionState.Disabled);
				this.buttonRight.SetSelectionState(this.currentState);
			}
			else if (this.valueIndex == this.valueTable.Count - 1)
			{
				this.buttonLeft.SetSelectionState(this.currentState);
				this.buttonRight.SetSelectionState(CoreTaf.SelectionState.Disabled);
			}
			else
			{
				this.buttonLeft.SetSelectionState(this.currentState);
				this.buttonRight.SetSelectionState(this.currentState);
			}
			this.value.text = this.valueTable[this.valueIndex].ToString();
		}
	}

	public void OnSubmit(BaseEventData eventData)
	{
		// Reports only a value that differs from the committed one, and then makes it the
		// committed one.
		if (this.itRequiresSubmit && this.initialValueIndex != this.valueIndex)
		{
			this.initialValueIndex = this.valueIndex;
			this.OnValueChanged.Invoke(this.valueIndex);
		}
	}

	public override void OnDeselect(BaseEventData eventData)
	{
		base.OnDeselect(eventData);
		if (this.itRequiresSubmit)
		{
			// A change that was not confirmed is dropped when the pager loses selection, and the
			// display reverts.
			this.valueIndex = this.initialValueIndex;
			this.UpdateState();
		}
	}
}
