// Engine stand-in: PointerInputModule of UnityEngine.EventSystems, plain and headless: holds values and raises events, draws nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keeps one PointerEventData per pointer id. There is no raycasting, so nothing is under a
    /// pointer unless a module sets pointerEnter itself.
    /// </summary>
    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        public const int kMouseRightId = -2;
        public const int kMouseMiddleId = -3;
        public const int kFakeTouchesId = -4;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (!m_PointerData.TryGetValue(id, out data) && create)
            {
                data = new PointerEventData(eventSystem);
                data.pointerId = id;
                m_PointerData.Add(id, data);
                return true;
            }
            return false;
        }

        protected void RemovePointerData(PointerEventData data)
        {
            m_PointerData.Remove(data.pointerId);
        }

        protected PointerEventData GetLastPointerEventData(int id)
        {
            PointerEventData data;
            GetPointerData(id, out data, false);
            return data;
        }

        public override bool IsPointerOverGameObject(int pointerId)
        {
            PointerEventData last = GetLastPointerEventData(pointerId);
            return last != null && last.pointerEnter != null;
        }

        protected void ClearSelection()
        {
            BaseEventData base_event_data = GetBaseEventData();
            foreach (PointerEventData pointer in m_PointerData.Values)
            {
                HandlePointerExitAndEnter(pointer, null);
            }
            m_PointerData.Clear();
            eventSystem.SetSelectedGameObject(null, base_event_data);
        }

        /// <summary>
        /// Clears the selection when the pressed object is not the selected one's handler.
        /// </summary>
        protected void DeselectIfSelectionChanged(GameObject currentOverGo, BaseEventData pointerEvent)
        {
            GameObject select_handler = ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo);
            if (select_handler != eventSystem.currentSelectedGameObject)
            {
                eventSystem.SetSelectedGameObject(null, pointerEvent);
            }
        }
    }
}
