// Engine stand-in: MaskableGraphic of UnityEngine.UI, plain and headless: holds values and raises events, draws nothing.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A Graphic that a Mask can clip. Nothing is clipped here; the values are only held.
    /// </summary>
    public abstract class MaskableGraphic : Graphic
    {
        [Serializable]
        public class CullStateChangedEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_Maskable = true;

        [SerializeField]
        private CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();

        public CullStateChangedEvent onCullStateChanged
        {
            get { return m_OnCullStateChanged; }
            set { m_OnCullStateChanged = value; }
        }

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }

        public virtual void RecalculateMasking()
        {
        }

        public virtual void RecalculateClipping()
        {
        }

        public virtual void Cull(Rect clipRect, bool validRect)
        {
        }

        public virtual void SetClipRect(Rect clipRect, bool validRect)
        {
        }
    }
}
