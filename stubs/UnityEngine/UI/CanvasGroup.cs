// Engine stand-in: CanvasGroup of UnityEngine (used by UnityEngine.UI), plain and headless: holds values and raises events, draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Alpha and interactability for a UI subtree. Selectables below a group that is not
    /// interactable report IsInteractable() false; a change is announced to them as in Unity.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        [SerializeField]
        private bool m_Interactable = true;

        [SerializeField]
        private bool m_BlocksRaycasts = true;

        [SerializeField]
        private bool m_IgnoreParentGroups;

        public float alpha
        {
            get { return m_Alpha; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (m_Alpha != clamped)
                {
                    m_Alpha = clamped;
                    NotifyChanged();
                }
            }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable != value)
                {
                    m_Interactable = value;
                    NotifyChanged();
                }
            }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set
            {
                if (m_BlocksRaycasts != value)
                {
                    m_BlocksRaycasts = value;
                    NotifyChanged();
                }
            }
        }

        public bool ignoreParentGroups
        {
            get { return m_IgnoreParentGroups; }
            set
            {
                if (m_IgnoreParentGroups != value)
                {
                    m_IgnoreParentGroups = value;
                    NotifyChanged();
                }
            }
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return blocksRaycasts;
        }

        private void NotifyChanged()
        {
            if (gameObject == null)
            {
                return;
            }
            foreach (UIBehaviour behaviour in GetComponentsInChildren<UIBehaviour>(true))
            {
                if (behaviour.isActiveAndEnabled)
                {
                    behaviour.SendCanvasGroupChanged();
                }
            }
        }
    }
}
