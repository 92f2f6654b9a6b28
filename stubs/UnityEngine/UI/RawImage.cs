// Engine stand-in: RawImage of UnityEngine.UI, plain and headless: holds values and raises events, draws nothing.
namespace UnityEngine.UI
{
    /// <summary>
    /// Shows a Texture. The texture and its UV rect are held; nothing is drawn.
    /// </summary>
    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;

        [SerializeField]
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        protected RawImage()
        {
        }

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (m_Texture != value)
                {
                    m_Texture = value;
                    SetVerticesDirty();
                    SetMaterialDirty();
                }
            }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            // Changing the UV rect marks nothing dirty in this stub, unlike Unity, which marks the
            // vertices for rebuild.
            set { m_UVRect = value; }
        }

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture == null)
                {
                    if (material != null && material.mainTexture != null)
                    {
                        return material.mainTexture;
                    }
                    return base.mainTexture;
                }
                return m_Texture;
            }
        }

        public override void SetNativeSize()
        {
            Texture tex = mainTexture;
            RectTransform rect_transform = rectTransform;
            if (tex != null && rect_transform != null)
            {
                int w = Mathf.RoundToInt(tex.width * uvRect.width);
                int h = Mathf.RoundToInt(tex.height * uvRect.height);
                rect_transform.anchorMax = rect_transform.anchorMin;
                rect_transform.sizeDelta = new Vector2(w, h);
            }
        }
    }
}
