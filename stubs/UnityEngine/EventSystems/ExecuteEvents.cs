// Engine stand-in: ExecuteEvents of UnityEngine.EventSystems, plain and headless: holds values and raises events, draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Sends an event to the handler components of a GameObject. As in Unity, only an active
    /// GameObject receives events, and a Behaviour handler only while it is active and enabled.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            T result = data as T;
            if (result == null)
            {
                // A null data gives an ArgumentException that names null in this stub, unlike
                // Unity, whose message is built with data.GetType(), so null data throws a
                // NullReferenceException there.
                throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data == null ? "null" : data.GetType().ToString(), typeof(T)));
            }
            return result;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler
        {
            get { return delegate (IPointerEnterHandler handler, BaseEventData data) { handler.OnPointerEnter(ValidateEventData<PointerEventData>(data)); }; }
        }

        public static EventFunction<IPointerExitHandler> pointerExitHandler
        {
            get { return delegate (IPointerExitHandler handler, BaseEventData data) { handler.OnPointerExit(ValidateEventData<PointerEventData>(data)); }; }
        }

        public static EventFunction<IPointerDownHandler> pointerDownHandler
        {
            get { return delegate (IPointerDownHandler handler, BaseEventData data) { handler.OnPointerDown(ValidateEventData<PointerEventData>(data)); }; }
        }

        public static EventFunction<IPointerUpHandler> pointerUpHandler
        {
            get { return delegate (IPointerUpHandler handler, BaseEventData data) { handler.OnPointerUp(ValidateEventData<PointerEventData>(data)); }; }
        }

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return delegate (IPointerClickHandler handler, BaseEventData data) { handler.OnPointerClick(ValidateEventData<PointerEventData>(data)); }; }
        }

        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag
        {
            get { return delegate (IInitializePotentialDragHandler handler, BaseEventData data) { handler.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(data)); }; }
        }

        public static EventFunction<IBeginDragHandler> beginDragHandler
        {
            get { return delegate (IBeginDragHandler handler, BaseEventData data) { handler.OnBeginDrag(ValidateEventData<PointerEventData>(data)); }; }
        }

        public static EventFunction<IDragHandler> dragHandler
        {
            get { return delegate (IDragHandler handler, BaseEventData data) { handler.OnDrag(ValidateEventData<PointerEventData>(data)); }; }
        }

        public static EventFunction<IEndDragHandler> endDragHandler
        {
            get { return delegate (IEndDragHandler handler, BaseEventData data) { handler.OnEndDrag(ValidateEventData<PointerEventData>(data)); }; }
        }

        public static EventFunction<IDropHandler> dropHandler
        {
            get { return delegate (IDropHandler handler, BaseEventData data) { handler.OnDrop(ValidateEventData<PointerEventData>(data)); }; }
        }

        public static EventFunction<IScrollHandler> scrollHandler
        {
            get { return delegate (IScrollHandler handler, BaseEventData data) { handler.OnScroll(ValidateEventData<PointerEventData>(data)); }; }
        }

        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler
        {
            get { return delegate (IUpdateSelectedHandler handler, BaseEventData data) { handler.OnUpdateSelected(data); }; }
        }

        public static EventFunction<ISelectHandler> selectHandler
        {
            get { return delegate (ISelectHandler handler, BaseEventData data) { handler.OnSelect(data); }; }
        }

        public static EventFunction<IDeselectHandler> deselectHandler
        {
            get { return delegate (IDeselectHandler handler, BaseEventData data) { handler.OnDeselect(data); }; }
        }

        public static EventFunction<IMoveHandler> moveHandler
        {
            get { return delegate (IMoveHandler handler, BaseEventData data) { handler.OnMove(ValidateEventData<AxisEventData>(data)); }; }
        }

        public static EventFunction<ISubmitHandler> submitHandler
        {
            get { return delegate (ISubmitHandler handler, BaseEventData data) { handler.OnSubmit(data); }; }
        }

        public static EventFunction<ICancelHandler> cancelHandler
        {
            get { return delegate (ICancelHandler handler, BaseEventData data) { handler.OnCancel(data); }; }
        }

        private static bool ShouldSendToComponent<T>(Component component) where T : IEventSystemHandler
        {
            if (!(component is T))
            {
                return false;
            }
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null)
            {
                return behaviour.isActiveAndEnabled;
            }
            return true;
        }

        private static void GetEventList<T>(GameObject go, List<IEventSystemHandler> results) where T : IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in go.GetComponents<Component>())
            {
                if (ShouldSendToComponent<T>(component))
                {
                    results.Add((IEventSystemHandler)component);
                }
            }
        }

        /// <summary>
        /// Calls the functor on every handler of type T on the target; an exception in one handler
        /// is logged and the others still run. Returns whether there was any handler.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<IEventSystemHandler> handlers = new List<IEventSystemHandler>();
            GetEventList<T>(target, handlers);
            foreach (IEventSystemHandler handler in handlers)
            {
                T typed;
                try
                {
                    typed = (T)handler;
                }
                catch (Exception e)
                {
                    Debug.LogException(new Exception(string.Format("Type {0} expected {1} received.", typeof(T).Name, handler.GetType().Name), e));
                    continue;
                }
                try
                {
                    functor(typed, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        /// <summary>
        /// Sends the event to the first object from the root up to the target's parents that can
        /// handle it, and returns that object.
        /// </summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            if (root == null)
            {
                return null;
            }
            Transform current = root.transform;
            while (current != null)
            {
                if (Execute(current.gameObject, eventData, callbackFunction))
                {
                    return current.gameObject;
                }
                current = current.parent;
            }
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            List<IEventSystemHandler> handlers = new List<IEventSystemHandler>();
            GetEventList<T>(go, handlers);
            return handlers.Count != 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null)
            {
                return null;
            }
            Transform current = root.transform;
            while (current != null)
            {
                if (CanHandleEvent<T>(current.gameObject))
                {
                    return current.gameObject;
                }
                current = current.parent;
            }
            return null;
        }
    }
}
