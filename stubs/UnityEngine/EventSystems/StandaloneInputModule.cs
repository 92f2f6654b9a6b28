// Engine stand-in: StandaloneInputModule of UnityEngine.EventSystems, plain and headless: holds values and raises events, draws nothing.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keyboard and gamepad navigation through the Input axes and buttons: move, submit and
    /// cancel go to the selected object, with Unity's repeat delay. The mouse is not processed,
    /// since nothing is drawn to point at.
    /// </summary>
    public class StandaloneInputModule : PointerInputModule
    {
        private float m_PrevActionTime;
        private Vector2 m_LastMoveVector;
        private int m_ConsecutiveMoveCount;

        [SerializeField]
        private string m_HorizontalAxis = "Horizontal";

        [SerializeField]
        private string m_VerticalAxis = "Vertical";

        [SerializeField]
        private string m_SubmitButton = "Submit";

        [SerializeField]
        private string m_CancelButton = "Cancel";

        [SerializeField]
        private float m_InputActionsPerSecond = 10f;

        [SerializeField]
        private float m_RepeatDelay = 0.5f;

        [SerializeField]
        private bool m_ForceModuleActive;

        protected StandaloneInputModule()
        {
        }

        public bool forceModuleActive
        {
            get { return m_ForceModuleActive; }
            set { m_ForceModuleActive = value; }
        }

        public float inputActionsPerSecond
        {
            get { return m_InputActionsPerSecond; }
            set { m_InputActionsPerSecond = value; }
        }

        public float repeatDelay
        {
            get { return m_RepeatDelay; }
            set { m_RepeatDelay = value; }
        }

        public string horizontalAxis
        {
            get { return m_HorizontalAxis; }
            set { m_HorizontalAxis = value; }
        }

        public string verticalAxis
        {
            get { return m_VerticalAxis; }
            set { m_VerticalAxis = value; }
        }

        public string submitButton
        {
            get { return m_SubmitButton; }
            set { m_SubmitButton = value; }
        }

        public string cancelButton
        {
            get { return m_CancelButton; }
            set { m_CancelButton = value; }
        }

        public override bool ShouldActivateModule()
        {
            if (!base.ShouldActivateModule())
            {
                return false;
            }
            bool should_activate = m_ForceModuleActive;
            should_activate |= Input.GetButtonDown(m_SubmitButton);
            should_activate |= Input.GetButtonDown(m_CancelButton);
            should_activate |= !Mathf.Approximately(Input.GetAxisRaw(m_HorizontalAxis), 0f);
            should_activate |= !Mathf.Approximately(Input.GetAxisRaw(m_VerticalAxis), 0f);
            // Only a left-button press counts here: a moved mouse or any touch does not activate
            // the module in this stub, unlike Unity, where either one does.
            should_activate |= Input.GetMouseButtonDown(0);
            return should_activate;
        }

        /// <summary>
        /// Selects the first selected object when nothing is selected yet.
        /// </summary>
        public override void ActivateModule()
        {
            base.ActivateModule();
            GameObject to_select = eventSystem.currentSelectedGameObject;
            if (to_select == null)
            {
                to_select = eventSystem.firstSelectedGameObject;
            }
            eventSystem.SetSelectedGameObject(to_select, GetBaseEventData());
        }

        public override void DeactivateModule()
        {
            base.DeactivateModule();
            ClearSelection();
        }

        public override void Process()
        {
            // Touches are not processed either in this stub, unlike Unity, which processes touch
            // or mouse events after the update event and before the move, submit and cancel
            // events.
            bool used_event = SendUpdateEventToSelectedObject();
            if (eventSystem.sendNavigationEvents)
            {
                if (!used_event)
                {
                    used_event |= SendMoveEventToSelectedObject();
                }
                if (!used_event)
                {
                    SendSubmitEventToSelectedObject();
                }
            }
        }

        protected bool SendSubmitEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null)
            {
                return false;
            }
            BaseEventData data = GetBaseEventData();
            if (Input.GetButtonDown(m_SubmitButton))
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
            }
            if (Input.GetButtonDown(m_CancelButton))
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
            }
            return data.used;
        }

        private Vector2 GetRawMoveVector()
        {
            Vector2 move = new Vector2(Input.GetAxisRaw(m_HorizontalAxis), Input.GetAxisRaw(m_VerticalAxis));
            if (Input.GetButtonDown(m_HorizontalAxis))
            {
                if (move.x < 0f)
                {
                    move.x = -1f;
                }
                if (move.x > 0f)
                {
                    move.x = 1f;
                }
            }
            if (Input.GetButtonDown(m_VerticalAxis))
            {
                if (move.y < 0f)
                {
                    move.y = -1f;
                }
                if (move.y > 0f)
                {
                    move.y = 1f;
                }
            }
            return move;
        }

        /// <summary>
        /// Sends a move on the first press, then again after repeatDelay and at
        /// inputActionsPerSecond while the direction is held.
        /// </summary>
        protected bool SendMoveEventToSelectedObject()
        {
            float time = Time.unscaledTime;
            Vector2 movement = GetRawMoveVector();
            if (Mathf.Approximately(movement.x, 0f) && Mathf.Approximately(movement.y, 0f))
            {
                m_ConsecutiveMoveCount = 0;
                return false;
            }
            bool similar_dir = Vector2.Dot(movement, m_LastMoveVector) > 0f;
            if (similar_dir && m_ConsecutiveMoveCount == 1)
            {
                if (time <= m_PrevActionTime + m_RepeatDelay)
                {
                    return false;
                }
            }
            else if (time <= m_PrevActionTime + 1f / m_InputActionsPerSecond)
            {
                return false;
            }
            AxisEventData axis_event_data = GetAxisEventData(movement.x, movement.y, 0.6f);
            if (axis_event_data.moveDir != MoveDirection.None)
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axis_event_data, ExecuteEvents.moveHandler);
                if (!similar_dir)
                {
                    m_ConsecutiveMoveCount = 0;
                }
                m_ConsecutiveMoveCount++;
                m_PrevActionTime = time;
                m_LastMoveVector = movement;
            }
            else
            {
                m_ConsecutiveMoveCount = 0;
            }
            return axis_event_data.used;
        }

        protected bool SendUpdateEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null)
            {
                return false;
            }
            BaseEventData data = GetBaseEventData();
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
            return data.used;
        }
    }
}
