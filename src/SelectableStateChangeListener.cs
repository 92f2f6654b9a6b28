/*
 * Mirrors the selection state of another Selectable, reported through a dispatcher's
 * OnSelectionStateChange event, onto a separate Graphic. It cross-fades that Graphic to the
 * matching colour in colorBlock. On enable it can copy the target's own colour tint, applies the
 * current state at once and subscribes. Later state changes fade over colorBlock.fadeDuration.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectableStateChangeListener : UIBehaviour
{
	public SelectableStateChangeEventDispatcher targetDispatcher;
	public Graphic targetGraphic;
	public bool itUsesTargetDispatcherTransition = true;

	private SelectionState currentState;
	public ColorBlock colorBlock = ColorBlock.defaultColorBlock;

	protected override void OnEnable()
	{
		base.Start();
		Initialize();
		if (targetDispatcher != null)
			targetDispatcher.OnSelectionStateChange.AddListener(OnSelectionStateChange);
	}
	protected override void OnDisable()
	{
		base.OnDisable();
		if (targetDispatcher != null)
			targetDispatcher.OnSelectionStateChange.RemoveListener(OnSelectionStateChange);
	}
	private void Initialize()
	{
		if (targetDispatcher == null)
			return;
		
		// Only a ColorTint transition supplies colours; with None or any other transition the
		// inspector colorBlock is kept.
		if (itUsesTargetDispatcherTransition)
		{
			Selectable target = targetDispatcher.GetComponent<Selectable>();
			switch (target.transition)
			{
				case Selectable.Transition.None:
					break;
					
				case Selectable.Transition.ColorTint:
					colorBlock = target.colors;
					break;
			}
		}
		
		UpdateState(targetDispatcher.State, true);
	}
	private void OnSelectionStateChange(Selectable sender, SelectionState state)
	{
		// A report of the state already shown is ignored.
		if (state != currentState)
			UpdateState(state, false);
	}
	private void UpdateState(SelectionState state, bool instant)
	{
		currentState = state;
		// A state not listed here still updates currentState but leaves the colour as it is.
		switch (state)
		{
			case SelectionState.Normal:
				StartColorTween(colorBlock.normalColor, instant);
				break;
				
			case SelectionState.Highlighted:
				StartColorTween(colorBlock.highlightedColor, instant);
				break;
				
			case SelectionState.Pressed:
				StartColorTween(colorBlock.pressedColor, instant);
				break;
				
			case SelectionState.Disabled:
				StartColorTween(colorBlock.disabledColor, instant);
				break;
		}
	}
	private void StartColorTween(Color targetColor, bool instant)
	{
		if (targetGraphic == null)
			return;
		
		// The two true flags make the fade ignore Time.timeScale and include alpha; the instant
		// case uses zero duration.
		targetGraphic.CrossFadeColor(targetColor, instant? 0.0f: colorBlock.fadeDuration, true, true);
	}
}
