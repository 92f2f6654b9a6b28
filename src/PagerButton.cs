/*
 * An arrow button for Pager whose look is set from outside. The pager calls SetSelectionState to
 * choose Normal, Highlighted or Disabled, and SetPressed to show the Pressed look for a quarter
 * second. DoStateTransition drops any requested transition that does not match the stored state,
 * so the base Selectable's own pointer and selection handling can't change the look. The stored
 * state is applied only when no press is showing; PressedRoutine reapplies it when the press ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PagerButton : Selectable
{
	private CoreTaf.SelectionState selectionState;
	private bool isPressed;

	public UnityEvent OnClick { get; private set; }

	protected override void OnEnable()
	{
		// Made non-interactable before the base enable, so navigation never selects it on its own.
		base.interactable = false;
		base.OnEnable();
	}

	public void SetSelectionState(CoreTaf.SelectionState selection_state)
	{
		if (selection_state != this.selectionState)
		{
			this.selectionState = selection_state;
			// While a press is showing, the new state is only stored; PressedRoutine applies it
			// afterwards.
			if (!this.isPressed)
			{
				this.InternalSetSelectionState();
			}
		}
	}

	public void SetPressed()
	{
		base.StartCoroutine(this.PressedRoutine());
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		if (eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}
		// A left press switches the stored state to Pressed only from Highlighted; the release
		// below returns it to Highlighted.
		if (this.selectionState == CoreTaf.SelectionState.Highlighted)
		{
			this.selectionState = CoreTaf.SelectionState.Pressed;
			this.DoStateTransition(Selectable.SelectionState.Pressed, false);
		}
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		if (eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}
		if (this.selectionState == CoreTaf.SelectionState.Pressed)
		{
			this.selectionState = CoreTaf.SelectionState.Highlighted;
			this.DoStateTransition(Selectable.SelectionState.Highlighted, false);
		}
	}

	protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
	{
		// Each base state passes only when it matches the stored state, and Pressed passes only
		// while a press is showing. Any other state passes unchecked.
		switch (state)
		{
		case Selectable.SelectionState.Normal:
			if (this.selectionState != CoreTaf.SelectionState.Normal)
			{
				return;
			}
			break;
		case Selectable.SelectionState.Highlighted:
			if (this.selectionState != CoreTaf.SelectionState.Highlighted)
			{
				return;
			}
			break;
		case Selectable.SelectionState.Pressed:
			if (!this.isPressed)
			{
				return;
			}
			break;
		case Selectable.SelectionState.Disabled:
			if (this.selectionState != CoreTaf.SelectionState.Disabled)
			{
				return;
			}
			break;
		}
		base.DoStateTransition(state, instant);
	}

	private IEnumerator PressedRoutine()
	{
		this.isPressed = true;
		// instant is true so the pressed look appears at once; after 0.25 s the stored state is
		// applied again.
		this.DoStateTransition(Selectable.SelectionState.Pressed, true);
		yield return new WaitForSeconds(0.25f);
		this.isPressed = false;
		this.InternalSetSelectionState();
		yield break;
	}

	private void InternalSetSelectionState()
	{
		// A stored Pressed state has no case here, so nothing is applied for it.
		switch (this.selectionState)
		{
		case CoreTaf.SelectionState.Normal:
			this.DoStateTransition(Selectable.SelectionState.Normal, false);
			break;
		case CoreTaf.SelectionState.Highlighted:
			this.DoStateTransition(Selectable.SelectionState.Highlighted, false);
			break;
		case CoreTaf.SelectionState.Disabled:
			this.DoStateTransition(Selectable.SelectionState.Disabled, false);
			break;
		}
	}
}
