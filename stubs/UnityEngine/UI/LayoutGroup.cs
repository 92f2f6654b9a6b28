// Engine stand-in: LayoutGroup of UnityEngine.UI, plain and headless: holds values and raises events, draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the layout groups. The settings are held; children are not arranged.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField]
        protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        protected LayoutGroup()
        {
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }

        protected RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }

        /// <summary>
        /// These sizes always read 0 in this stub, unlike Unity, where they give the totals worked
        /// out from the children.
        /// </summary>
        public virtual float minWidth
        {
            get { return 0f; }
        }

        public virtual float preferredWidth
        {
            get { return 0f; }
        }

        public virtual float flexibleWidth
        {
            get { return 0f; }
        }

        public virtual float minHeight
        {
            get { return 0f; }
        }

        public virtual float preferredHeight
        {
            get { return 0f; }
        }

        public virtual float flexibleHeight
        {
            get { return 0f; }
        }

        public virtual int layoutPriority
        {
            get { return 0; }
        }

        protected void SetDirty()
        {
        }
    }
}
