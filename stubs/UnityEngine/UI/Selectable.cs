// Engine stand-in: Selectable of UnityEngine.UI, plain and headless: holds values and raises events, draws nothing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the controls. It tracks pointer and selection, works out its state the way Unity's
    /// UI did before the Selected state existed (a selected control shows Highlighted), and passes
    /// it to DoStateTransition, which tints the target graphic's CanvasRenderer.
    /// </summary>
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        /// <summary>
        /// Selected is declared as in later Unity versions but never entered: selection shows as
        /// Highlighted, which the scripts expect.
        /// </summary>
        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Selected,
            Disabled
        }

        private static readonly List<Selectable> s_List = new List<Selectable>();

        [SerializeField]
        private Navigation m_Navigation = Navigation.defaultNavigation;

        [SerializeField]
        private Transition m_Transition = Transition.ColorTint;

        [SerializeField]
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        [SerializeField]
        private bool m_Interactable = true;

        [SerializeField]
        private Graphic m_TargetGraphic;

        private SelectionState m_CurrentSelectionState;

        protected Selectable()
        {
        }

        public static List<Selectable> allSelectables
        {
            get
            {
                s_List.RemoveAll(selectable => selectable == null);
                return s_List;
            }
        }

        public Navigation navigation
        {
            get { return m_Navigation; }
            set
            {
                m_Navigation = value;
                OnSetProperty();
            }
        }

        public Transition transition
        {
            get { return m_Transition; }
            set
            {
                if (m_Transition != value)
                {
                    m_Transition = value;
                    OnSetProperty();
                }
            }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set
            {
                if (m_Colors != value)
                {
                    m_Colors = value;
                    OnSetProperty();
                }
            }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set
            {
                if (m_TargetGraphic != value)
                {
                    m_TargetGraphic = value;
                    OnSetProperty();
                }
            }
        }

        /// <summary>
        /// Turning it off deselects the control if it is the selected object.
        /// </summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
                if (m_Interactable)
                {
                    UpdateSelectionState(null);
                }
                OnSetProperty();
            }
        }

        public Image image
        {
            get { return m_TargetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        private bool isPointerInside { get; set; }

        private bool isPointerDown { get; set; }

        private bool hasSelection { get; set; }

        protected SelectionState currentSelectionState
        {
            get { return m_CurrentSelectionState; }
        }

        /// <summary>
        /// False when the control is off or a parent CanvasGroup is not interactable.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable && ParentGroupsAllowInteraction();
        }

        private bool ParentGroupsAllowInteraction()
        {
            Transform current = transform;
            while (current != null)
            {
                foreach (CanvasGroup group in current.GetComponents<CanvasGroup>())
                {
                    if (group.enabled)
                    {
                        if (!group.interactable)
                        {
                            return false;
                        }
                        if (group.ignoreParentGroups)
                        {
                            return true;
                        }
                    }
                }
                current = current.parent;
            }
            return true;
        }

        protected override void Awake()
        {
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        protected override void OnCanvasGroupChanged()
        {
            OnSetProperty();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            OnSetProperty();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_List.Add(this);
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
            {
                hasSelection = true;
            }
            SelectionState state = SelectionState.Normal;
            if (hasSelection)
            {
                state = SelectionState.Highlighted;
            }
            m_CurrentSelectionState = state;
            InternalEvaluateAndTransitionToSelectionState(true);
        }

        private void OnSetProperty()
        {
            InternalEvaluateAndTransitionToSelectionState(false);
        }

        protected override void OnDisable()
        {
            s_List.Remove(this);
            InstantClearState();
            base.OnDisable();
        }

        protected virtual void InstantClearState()
        {
            isPointerInside = false;
            isPointerDown = false;
            hasSelection = false;
            // Only the ColorTint case resets anything here. For SpriteSwap and Animation this stub
            // leaves the graphic as it is, whereas Unity clears the swapped sprite or fires the
            // normal animation trigger.
            if (m_Transition == Transition.ColorTint)
            {
                StartColorTween(new Color(1f, 1f, 1f, 1f), true);
            }
        }

        /// <summary>
        /// Tints the target graphic for the state when the transition is ColorTint. Does nothing
        /// on an inactive GameObject, as in Unity.
        /// </summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                return;
            }
            Color tint_color;
            switch (state)
            {
                case SelectionState.Normal:
                    tint_color = m_Colors.normalColor;
                    break;
                case SelectionState.Highlighted:
                    tint_color = m_Colors.highlightedColor;
                    break;
                case SelectionState.Pressed:
                    tint_color = m_Colors.pressedColor;
                    break;
                case SelectionState.Selected:
                    tint_color = m_Colors.selectedColor;
                    break;
                case SelectionState.Disabled:
                    tint_color = m_Colors.disabledColor;
                    break;
                default:
                    tint_color = Color.black;
                    break;
            }
            // SpriteSwap and Animation transitions do nothing in this stub. Unity swaps the target
            // Image's sprite from the control's sprite state, or sets the named trigger on its
            // Animator.
            if (m_Transition == Transition.ColorTint)
            {
                StartColorTween(tint_color * m_Colors.colorMultiplier, instant);
            }
        }

        private void StartColorTween(Color targetColor, bool instant)
        {
            if (m_TargetGraphic == null)
            {
                return;
            }
            m_TargetGraphic.CrossFadeColor(targetColor, instant ? 0f : m_Colors.fadeDuration, true, true);
        }

        /// <summary>
        /// The best interactable, navigable Selectable in a world direction: the one whose centre
        /// lies furthest along the direction for its distance, as in Unity.
        /// </summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            // This stub measures from this control's transform position to each candidate's
            // transform position. Unity instead measures from a point on this control's rect edge
            // facing dir to the centre of each candidate's rect. The two can therefore pick
            // different neighbours for large controls or ones whose pivot is not at their centre.
            Vector3 pos = transform.position;
            float max_score = float.NegativeInfinity;
            Selectable best_pick = null;
            foreach (Selectable sel in allSelectables.ToArray())
            {
                if (sel == this || sel == null)
                {
                    continue;
                }
                if (!sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 my_vector = sel.transform.position - pos;
                float dot = Vector3.Dot(dir, my_vector);
                if (dot <= 0f)
                {
                    continue;
                }
                float score = dot / my_vector.sqrMagnitude;
                if (score > max_score)
                {
                    max_score = score;
                    best_pick = sel;
                }
            }
            return best_pick;
        }

        private void Navigate(AxisEventData eventData, Selectable sel)
        {
            if (sel != null && sel.IsActive())
            {
                eventData.selectedObject = sel.gameObject;
            }
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return m_Navigation.selectOnLeft;
            }
            if ((m_Navigation.mode & Navigation.Mode.Horizontal) != 0)
            {
                return FindSelectable(transform.rotation * Vector3.left);
            }
            return null;
        }

        public virtual Selectable FindSelectableOnRight()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return m_Navigation.selectOnRight;
            }
            if ((m_Navigation.mode & Navigation.Mode.Horizontal) != 0)
            {
                return FindSelectable(transform.rotation * Vector3.right);
            }
            return null;
        }

        public virtual Selectable FindSelectableOnUp()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return m_Navigation.selectOnUp;
            }
            if ((m_Navigation.mode & Navigation.Mode.Vertical) != 0)
            {
                return FindSelectable(transform.rotation * Vector3.up);
            }
            return null;
        }

        public virtual Selectable FindSelectableOnDown()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return m_Navigation.selectOnDown;
            }
            if ((m_Navigation.mode & Navigation.Mode.Vertical) != 0)
            {
                return FindSelectable(transform.rotation * Vector3.down);
            }
            return null;
        }

        /// <summary>
        /// Selects the neighbour in the move's direction, if there is one.
        /// </summary>
        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right:
                    Navigate(eventData, FindSelectableOnRight());
                    break;
                case MoveDirection.Up:
                    Navigate(eventData, FindSelectableOnUp());
                    break;
                case MoveDirection.Left:
                    Navigate(eventData, FindSelectableOnLeft());
                    break;
                case MoveDirection.Down:
                    Navigate(eventData, FindSelectableOnDown());
                    break;
            }
        }

        protected bool IsHighlighted(BaseEventData eventData)
        {
            if (!IsActive())
            {
                return false;
            }
            if (IsPressed())
            {
                return false;
            }
            bool selected = hasSelection;
            PointerEventData pointer_data = eventData as PointerEventData;
            if (pointer_data != null)
            {
                selected |= (isPointerDown && !isPointerInside && pointer_data.pointerPress == gameObject)
                    || (!isPointerDown && isPointerInside && pointer_data.pointerPress == gameObject)
                    || (!isPointerDown && isPointerInside && pointer_data.pointerPress == null);
            }
            else
            {
                selected |= isPointerInside;
            }
            return selected;
        }

        protected bool IsPressed()
        {
            if (!IsActive())
            {
                return false;
            }
            return isPointerInside && isPointerDown;
        }

        protected void UpdateSelectionState(BaseEventData eventData)
        {
            if (IsPressed())
            {
                m_CurrentSelectionState = SelectionState.Pressed;
                return;
            }
            if (IsHighlighted(eventData))
            {
                m_CurrentSelectionState = SelectionState.Highlighted;
                return;
            }
            m_CurrentSelectionState = SelectionState.Normal;
        }

        private void EvaluateAndTransitionToSelectionState(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            UpdateSelectionState(eventData);
            InternalEvaluateAndTransitionToSelectionState(false);
        }

        private void InternalEvaluateAndTransitionToSelectionState(bool instant)
        {
            SelectionState transition_state = m_CurrentSelectionState;
            if (IsActive() && !IsInteractable())
            {
                transition_state = SelectionState.Disabled;
            }
            DoStateTransition(transition_state, instant);
        }

        /// <summary>
        /// A left press selects the control (when it is interactable and navigable) and shows it
        /// pressed.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            hasSelection = true;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            hasSelection = false;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        /// <summary>
        /// Makes this the current EventSystem's selected object, unless a selection is already
        /// under way.
        /// </summary>
        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
