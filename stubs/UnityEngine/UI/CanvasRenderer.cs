// Engine stand-in: CanvasRenderer of UnityEngine (used by UnityEngine.UI), plain and headless: holds values and raises events, draws nothing.
namespace UnityEngine
{
    /// <summary>
    /// Holds the colour a Graphic's cross-fades set; nothing is rendered.
    /// </summary>
    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = new Color(1f, 1f, 1f, 1f);
        private Material m_Material;

        public bool cull { get; set; }

        public bool hasMoved
        {
            get { return false; }
        }

        public int materialCount { get; set; }

        public int absoluteDepth
        {
            get { return 0; }
        }

        public bool cullTransparentMesh { get; set; }

        public void SetColor(Color color)
        {
            m_Color = color;
        }

        public Color GetColor()
        {
            return m_Color;
        }

        public void SetAlpha(float alpha)
        {
            Color color = m_Color;
            color.a = alpha;
            m_Color = color;
        }

        public float GetAlpha()
        {
            return m_Color.a;
        }

        public float GetInheritedAlpha()
        {
            float alpha = m_Color.a;
            Transform current = transform;
            while (current != null)
            {
                CanvasGroup group = current.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    alpha *= group.alpha;
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
                current = current.parent;
            }
            return alpha;
        }

        /// <summary>
        /// Only one material slot is kept here. The index is ignored, and GetMaterial(index)
        /// returns that one material for any index, whereas Unity keeps a material for each index
        /// below materialCount.
        /// </summary>
        public void SetMaterial(Material material, int index)
        {
            m_Material = material;
        }

        public Material GetMaterial()
        {
            return m_Material;
        }

        public Material GetMaterial(int index)
        {
            return m_Material;
        }

        public void SetTexture(Texture texture)
        {
        }

        public void Clear()
        {
        }

        public void EnableRectClipping(Rect rect)
        {
        }

        public void DisableRectClipping()
        {
        }
    }
}
