// Engine stand-in: BaseEventData of UnityEngine.EventSystems, plain and headless: holds values and raises events, draws nothing.
namespace UnityEngine.EventSystems
{
    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public BaseInputModule currentInputModule
        {
            get { return m_EventSystem == null ? null : m_EventSystem.currentInputModule; }
        }

        /// <summary>
        /// Setting it selects the object in the event system the data belongs to.
        /// </summary>
        public GameObject selectedObject
        {
            get { return m_EventSystem == null ? null : m_EventSystem.currentSelectedGameObject; }
            set
            {
                if (m_EventSystem != null)
                {
                    m_EventSystem.SetSelectedGameObject(value, this);
                }
            }
        }
    }
}
