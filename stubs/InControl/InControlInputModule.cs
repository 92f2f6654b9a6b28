// Replacement of the InControl input library, written from the game's callers: the UI input module that drives
// navigation, submit and cancel from InControl actions (gamepad and keyboard) instead of Unity's Input axes.
using UnityEngine;
using UnityEngine.EventSystems;

namespace InControl
{
    /// <summary>
    /// Sends move, submit and cancel to the selected object from SubmitAction, CancelAction and
    /// MoveAction. By default these read Action1, Action2 and the left stick or D-pad of the active
    /// device, and Return, Pad Enter or Space, Escape and the arrow keys of the keyboard.
    /// </summary>
    public class InControlInputModule : StandaloneInputModule
    {
        /// <summary>
        /// Default actions, read from the active device and the keyboard.
        /// </summary>
        private class ModuleActions : PlayerActionSet
        {
            public PlayerAction Submit;
            public PlayerAction Cancel;
            public PlayerTwoAxisAction Move;

            public ModuleActions()
            {
                this.Submit = CreatePlayerAction("Submit");
                this.Cancel = CreatePlayerAction("Cancel");
                PlayerAction left = CreatePlayerAction("Move Left");
                PlayerAction right = CreatePlayerAction("Move Right");
                PlayerAction up = CreatePlayerAction("Move Up");
                PlayerAction down = CreatePlayerAction("Move Down");
                this.Move = CreateTwoAxisPlayerAction(left, right, up, down);

                this.Submit.AddDefaultBinding(InputControlType.Action1);
                this.Submit.AddDefaultBinding(Key.Return);
                this.Submit.AddDefaultBinding(Key.PadEnter);
                this.Submit.AddDefaultBinding(Key.Space);
                this.Cancel.AddDefaultBinding(InputControlType.Action2);
                this.Cancel.AddDefaultBinding(Key.Escape);

                left.AddDefaultBinding(InputControlType.LeftStickLeft);
                left.AddDefaultBinding(InputControlType.DPadLeft);
                left.AddDefaultBinding(Key.LeftArrow);
                right.AddDefaultBinding(InputControlType.LeftStickRight);
                right.AddDefaultBinding(InputControlType.DPadRight);
                right.AddDefaultBinding(Key.RightArrow);
                up.AddDefaultBinding(InputControlType.LeftStickUp);
                up.AddDefaultBinding(InputControlType.DPadUp);
                up.AddDefaultBinding(Key.UpArrow);
                down.AddDefaultBinding(InputControlType.LeftStickDown);
                down.AddDefaultBinding(InputControlType.DPadDown);
                down.AddDefaultBinding(Key.DownArrow);
            }
        }

        /// <summary>
        /// Whether a mouse click may activate the module.
        /// </summary>
        public bool allowMouseInput = true;

        /// <summary>
        /// Seconds a held direction waits before it repeats, and then between repeats.
        /// </summary>
        public float moveRepeatFirstDuration = 0.8f;
        public float moveRepeatDelayDuration = 0.1f;

        private ModuleActions defaultActions;
        private PlayerAction submitAction;
        private PlayerAction cancelAction;
        private PlayerTwoAxisAction moveAction;
        private Vector2 lastMoveVector;
        private float nextMoveRepeatTime;

        protected InControlInputModule()
        {
        }

        public PlayerAction SubmitAction
        {
            get { EnsureDefaultActions(); return this.submitAction; }
            set { this.submitAction = value; }
        }

        public PlayerAction CancelAction
        {
            get { EnsureDefaultActions(); return this.cancelAction; }
            set { this.cancelAction = value; }
        }

        public PlayerTwoAxisAction MoveAction
        {
            get { EnsureDefaultActions(); return this.moveAction; }
            set { this.moveAction = value; }
        }

        private void EnsureDefaultActions()
        {
            if (this.defaultActions == null)
            {
                this.defaultActions = new ModuleActions();
                if (this.submitAction == null)
                {
                    this.submitAction = this.defaultActions.Submit;
                }
                if (this.cancelAction == null)
                {
                    this.cancelAction = this.defaultActions.Cancel;
                }
                if (this.moveAction == null)
                {
                    this.moveAction = this.defaultActions.Move;
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (this.defaultActions != null)
            {
                this.defaultActions.Destroy();
            }
        }

        public override bool ShouldActivateModule()
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            return forceModuleActive || SubmitAction.WasPressed || CancelAction.WasPressed || MoveAction.IsPressed ||
                   (this.allowMouseInput && Input.GetMouseButtonDown(0));
        }

        /// <summary>
        /// Process sends only update, move, submit and cancel events to the selected object and
        /// never calls the mouse handling. A click can still make this module the active one
        /// through allowMouseInput, but it then sends no pointer clicks, hovers or drags. Unity's
        /// StandaloneInputModule and InControl's own module also handle the mouse in Process.
        /// </summary>
        public override void Process()
        {
            bool used_event = SendUpdateEventToSelectedObject();
            if (eventSystem.sendNavigationEvents)
            {
                if (!used_event)
                {
                    used_event = SendActionMoveEvent();
                }
                if (!used_event)
                {
                    SendActionSubmitEvent();
                }
            }
        }

        /// <summary>
        /// Moves on the frame a direction is taken, then again after moveRepeatFirstDuration and
        /// every moveRepeatDelayDuration while it is held.
        /// </summary>
        private bool SendActionMoveEvent()
        {
            Vector2 move = MoveAction.Value;
            if (move == Vector2.zero)
            {
                this.lastMoveVector = Vector2.zero;
                return false;
            }
            float time = Time.unscaledTime;
            if (move == this.lastMoveVector && time < this.nextMoveRepeatTime)
            {
                return false;
            }
            this.nextMoveRepeatTime = time + (move == this.lastMoveVector ? this.moveRepeatDelayDuration : this.moveRepeatFirstDuration);
            this.lastMoveVector = move;
            if (eventSystem.currentSelectedGameObject == null)
            {
                return false;
            }
            // The 0.6 dead zone is fixed in this stub. InControl's module takes the move threshold
            // from a public field that can be set per module.
            AxisEventData axis_event_data = GetAxisEventData(move.x, move.y, 0.6f);
            if (axis_event_data.moveDir == MoveDirection.None)
            {
                return false;
            }
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axis_event_data, ExecuteEvents.moveHandler);
            return axis_event_data.used;
        }

        private bool SendActionSubmitEvent()
        {
            if (eventSystem.currentSelectedGameObject == null)
            {
                return false;
            }
            BaseEventData data = GetBaseEventData();
            if (SubmitAction.WasPressed)
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
            }
            if (CancelAction.WasPressed)
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
            }
            return data.used;
        }
    }
}
