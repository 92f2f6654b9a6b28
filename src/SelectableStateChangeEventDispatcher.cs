/*
 * Tracks the pointer and selection state of the Selectable on the same object and raises
 * OnSelectionStateChange with the Selectable and its derived state. Pointer down and up, enter and
 * exit, and select and deselect each set a flag and then derive the state again. Pressed is
 * checked first, then Highlighted, and otherwise the state is Normal; Disabled overrides all of
 * them when the Selectable is not interactable. Enabling sets a first state from the event
 * system's current selection, and waits until Start when no event system exists yet.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class SelectableStateChangeEventDispatcher : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
	public class SelectionStateEvent : UnityEvent<Selectable, SelectionState>
	{
	}

	private SelectableStateChangeEventDispatcher.SelectionStateEvent onSelectionStateChange;
	private Selectable selectable;
	private bool isPointerDown;
	private bool isPointerInside;
	private bool hasSelection;
	/// <summary>
	/// Set when OnEnable found no EventSystem, so Start does the first evaluation instead.
	/// </summary>
	private bool enableOnStart;

	public SelectableStateChangeEventDispatcher.SelectionStateEvent OnSelectionStateChange
	{
		get
		{
			if (this.onSelectionStateChange == null)
			{
				this.onSelectionStateChange = new SelectableStateChangeEventDispatcher.SelectionStateEvent();
			}
			return this.onSelectionStateChange;
		}
	}

	public SelectionState State { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		this.selectable = base.GetComponent<Selectable>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (EventSystem.current == null)
		{
			this.enableOnStart = true;
		}
		else
		{
			this.Enable();
		}
	}

	protected override void Start()
	{
		base.Start();
		if (this.enableOnStart)
		{
			this.Enable();
		}
	}

	private void Enable()
	{
		if (EventSystem.current.currentSelectedGameObject == base.gameObject)
		{
			// The currently selected object starts Highlighted and anything else starts Normal.
			// hasSelection is not set here.
			this.State = SelectionState.Highlighted;
		}
		else
		{
			this.State = SelectionState.Normal;
		}
		this.InternalEvaluateSelectionState();
		this.enableOnStart = false;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Listeners get a final state on disable.
		this.State = SelectionState.Normal;
		this.InternalEvaluateSelectionState();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.OnSelectionStateChange.RemoveAllListeners();
	}

	private bool IsHighlighted(BaseEventData eventData)
	{
		if (!this.IsActive())
		{
			return false;
		}
		// Pressed wins, so a pressed control is never reported as Highlighted.
		if (this.IsPressed())
		{
			return false;
		}
		// Keyboard selection alone is enough to highlight.
		bool flag = this.hasSelection;
		if (eventData is PointerEventData)
		{
			PointerEventData pointerEventData = eventData as PointerEventData;
			// A pointer event highlights in two cases. Either the button is held and dragged out
			// while this object is the press target, or the pointer is inside, not held, and this
			// object or nothing is the press target. For example, entering with no button held and
			// pointerPress null gives Highlighted.
			flag |= ((this.isPointerDown && !this.isPointerInside && pointerEventData.pointerPress == base.gameObject) || (!this.isPointerDown && this.isPointerInside && pointerEventData.pointerPress == base.gameObject) || (!this.isPointerDown && this.isPointerInside && pointerEventData.pointerPress == null));
		}
		else
		{
			// Non-pointer events such as select and deselect use the inside flag directly.
			flag |= this.isPointerInside;
		}
		return flag;
	}

	private bool IsPressed()
	{
		// Pressed means the Selectable is active and the left button is down with the pointer
		// inside.
		return this.selectable.IsActive() && this.isPointerInside && this.isPointerDown;
	}

	private void EvaluateSelectionState(BaseEventData eventData)
	{
		if (this.IsPressed())
		{
			this.State = SelectionState.Pressed;
		}
		else if (this.IsHighlighted(eventData))
		{
			this.State = SelectionState.Highlighted;
		}
		else
		{
			this.State = SelectionState.Normal;
		}
		this.InternalEvaluateSelectionState();
	}

	private void InternalEvaluateSelectionState()
	{
		// The event fires on every evaluation, even when the state has not changed.
		if (this.IsActive() && !this.selectable.IsInteractable())
		{
			this.State = SelectionState.Disabled;
		}
		this.OnSelectionStateChange.Invoke(this.selectable, this.State);
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		// Only the left button counts toward the pressed flag.
		if (eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}
		this.isPointerDown = true;
		this.EvaluateSelectionState(eventData);
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		if (eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}
		this.isPointerDown = false;
		this.EvaluateSelectionState(eventData);
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		this.isPointerInside = true;
		this.EvaluateSelectionState(eventData);
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		this.isPointerInside = false;
		this.EvaluateSelectionState(eventData);
	}

	public virtual void OnSelect(BaseEventData eventData)
	{
		this.hasSelection = true;
		this.EvaluateSelectionState(eventData);
	}

	public virtual void OnDeselect(BaseEventData eventData)
	{
		this.hasSelection = false;
		this.EvaluateSelectionState(eventData);
	}
}
