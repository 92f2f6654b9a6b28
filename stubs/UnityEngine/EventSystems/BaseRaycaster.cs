// Engine stand-in: BaseRaycaster of UnityEngine.EventSystems, plain and headless: holds values and raises events, draws nothing.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Nothing is drawn, so a raycaster finds nothing; it only exists as a component.
    /// </summary>
    public abstract class BaseRaycaster : UIBehaviour
    {
        public virtual Camera eventCamera
        {
            get { return null; }
        }

        public virtual int sortOrderPriority
        {
            get { return int.MinValue; }
        }

        public virtual int renderOrderPriority
        {
            get { return int.MinValue; }
        }
    }
}
