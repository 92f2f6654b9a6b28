// Engine stand-in: ScrollRect of UnityEngine.UI, plain and headless: holds values and raises events, draws nothing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A scroll view. The normalized position is held and kept in step with the scrollbars: a
    /// scrollbar change sets the position and a position change sets the scrollbars, and either
    /// raises onValueChanged. The content is not moved, since nothing is drawn.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        public enum ScrollbarVisibility
        {
            Permanent,
            AutoHide,
            AutoHideAndExpandViewport
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private bool m_Horizontal = true;

        [SerializeField]
        private bool m_Vertical = true;

        [SerializeField]
        private MovementType m_MovementType = MovementType.Elastic;

        [SerializeField]
        private float m_Elasticity = 0.1f;

        [SerializeField]
        private bool m_Inertia = true;

        [SerializeField]
        private float m_DecelerationRate = 0.135f;

        [SerializeField]
        private float m_ScrollSensitivity = 1f;

        [SerializeField]
        private RectTransform m_Viewport;

        [SerializeField]
        private Scrollbar m_HorizontalScrollbar;

        [SerializeField]
        private Scrollbar m_VerticalScrollbar;

        [SerializeField]
        private ScrollbarVisibility m_HorizontalScrollbarVisibility;

        [SerializeField]
        private ScrollbarVisibility m_VerticalScrollbarVisibility;

        [SerializeField]
        private float m_HorizontalScrollbarSpacing;

        [SerializeField]
        private float m_VerticalScrollbarSpacing;

        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        /// <summary>
        /// The position is stored here, starting at (0, 1); in Unity it is worked out from where
        /// the content sits in the viewport.
        /// </summary>
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        private Vector2 m_Velocity;
        private UnityAction<float> m_HorizontalListener;
        private UnityAction<float> m_VerticalListener;

        protected ScrollRect()
        {
        }

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public MovementType movementType
        {
            get { return m_MovementType; }
            set { m_MovementType = value; }
        }

        public float elasticity
        {
            get { return m_Elasticity; }
            set { m_Elasticity = value; }
        }

        public bool inertia
        {
            get { return m_Inertia; }
            set { m_Inertia = value; }
        }

        public float decelerationRate
        {
            get { return m_DecelerationRate; }
            set { m_DecelerationRate = value; }
        }

        public float scrollSensitivity
        {
            get { return m_ScrollSensitivity; }
            set { m_ScrollSensitivity = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                Unlisten(m_HorizontalScrollbar, m_HorizontalListener);
                m_HorizontalScrollbar = value;
                if (isActiveAndEnabled)
                {
                    ListenToScrollbars();
                }
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                Unlisten(m_VerticalScrollbar, m_VerticalListener);
                m_VerticalScrollbar = value;
                if (isActiveAndEnabled)
                {
                    ListenToScrollbars();
                }
            }
        }

        /// <summary>
        /// No scrollbar is hidden and the viewport is not resized for these settings here, unlike
        /// Unity, where auto-hide turns a scrollbar off when the content fits.
        /// </summary>
        public ScrollbarVisibility horizontalScrollbarVisibility
        {
            get { return m_HorizontalScrollbarVisibility; }
            set { m_HorizontalScrollbarVisibility = value; }
        }

        public ScrollbarVisibility verticalScrollbarVisibility
        {
            get { return m_VerticalScrollbarVisibility; }
            set { m_VerticalScrollbarVisibility = value; }
        }

        public float horizontalScrollbarSpacing
        {
            get { return m_HorizontalScrollbarSpacing; }
            set { m_HorizontalScrollbarSpacing = value; }
        }

        public float verticalScrollbarSpacing
        {
            get { return m_VerticalScrollbarSpacing; }
            set { m_VerticalScrollbarSpacing = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>
        /// Velocity is only stored and zeroed here; Unity sets it from drags and slows it each
        /// frame by decelerationRate while inertia is on.
        /// </summary>
        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalizedPosition(value, 1); }
        }

        private void SetHorizontalNormalizedPosition(float value)
        {
            SetNormalizedPosition(value, 0);
        }

        private void SetVerticalNormalizedPosition(float value)
        {
            SetNormalizedPosition(value, 1);
        }

        /// <summary>
        /// Stores the position on one axis (0 horizontal, 1 vertical), moves that scrollbar to
        /// it and raises onValueChanged when it changed.
        /// </summary>
        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            float current = axis == 0 ? m_NormalizedPosition.x : m_NormalizedPosition.y;
            if (current == value)
            {
                return;
            }
            Vector2 position = m_NormalizedPosition;
            if (axis == 0)
            {
                position.x = value;
            }
            else
            {
                position.y = value;
            }
            m_NormalizedPosition = position;
            // The scrollbar and onValueChanged follow at once here; in Unity they are updated in
            // LateUpdate after the content has moved.
            Scrollbar bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
            if (bar != null)
            {
                bar.value = value;
            }
            m_OnValueChanged.Invoke(m_NormalizedPosition);
        }

        public virtual void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        private static void Unlisten(Scrollbar bar, UnityAction<float> listener)
        {
            if (bar != null && listener != null)
            {
                bar.onValueChanged.RemoveListener(listener);
            }
        }

        private void ListenToScrollbars()
        {
            if (m_HorizontalListener == null)
            {
                m_HorizontalListener = SetHorizontalNormalizedPosition;
                m_VerticalListener = SetVerticalNormalizedPosition;
            }
            Unlisten(m_HorizontalScrollbar, m_HorizontalListener);
            Unlisten(m_VerticalScrollbar, m_VerticalListener);
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.onValueChanged.AddListener(m_HorizontalListener);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.AddListener(m_VerticalListener);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            ListenToScrollbars();
        }

        protected override void OnDisable()
        {
            Unlisten(m_HorizontalScrollbar, m_HorizontalListener);
            Unlisten(m_VerticalScrollbar, m_VerticalListener);
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        public override bool IsActive()
        {
            return base.IsActive() && m_Content != null;
        }

        /// <summary>
        /// A scroll wheel moves nothing here, unlike Unity, which shifts the content by the scroll
        /// delta times scrollSensitivity.
        /// </summary>
        public virtual void OnScroll(PointerEventData data)
        {
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            m_Velocity = Vector2.zero;
        }

        /// <summary>
        /// Dragging moves nothing in this stub, unlike Unity, where a left-button drag moves the
        /// content.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }
    }
}
