// Engine stand-in: Image of UnityEngine.UI, plain and headless: holds values and raises events, draws nothing.
namespace UnityEngine.UI
{
    /// <summary>
    /// Shows a Sprite. The sprite, type and fill values are held; nothing is drawn.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        public enum OriginHorizontal
        {
            Left,
            Right
        }

        public enum OriginVertical
        {
            Bottom,
            Top
        }

        public enum Origin90
        {
            BottomLeft,
            TopLeft,
            TopRight,
            BottomRight
        }

        public enum Origin180
        {
            Bottom,
            Left,
            Top,
            Right
        }

        public enum Origin360
        {
            Bottom,
            Right,
            Top,
            Left
        }

        [SerializeField]
        private Sprite m_Sprite;

        private Sprite m_OverrideSprite;

        [SerializeField]
        private Type m_Type = Type.Simple;

        [SerializeField]
        private bool m_PreserveAspect;

        [SerializeField]
        private bool m_FillCenter = true;

        [SerializeField]
        private FillMethod m_FillMethod = FillMethod.Radial360;

        [SerializeField]
        private float m_FillAmount = 1f;

        [SerializeField]
        private bool m_FillClockwise = true;

        [SerializeField]
        private int m_FillOrigin;

        [SerializeField]
        private bool m_UseSpriteMesh;

        private float m_AlphaHitTestMinimumThreshold;

        protected Image()
        {
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite != value)
                {
                    m_Sprite = value;
                    SetAllDirty();
                }
            }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite == null ? sprite : m_OverrideSprite; }
            set
            {
                if (m_OverrideSprite != value)
                {
                    m_OverrideSprite = value;
                    SetAllDirty();
                }
            }
        }

        public Type type
        {
            get { return m_Type; }
            set
            {
                if (m_Type != value)
                {
                    m_Type = value;
                    SetVerticesDirty();
                }
            }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }

        public bool fillCenter
        {
            get { return m_FillCenter; }
            set { m_FillCenter = value; }
        }

        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set
            {
                if (m_FillMethod != value)
                {
                    m_FillMethod = value;
                    m_FillOrigin = 0;
                }
            }
        }

        /// <summary>
        /// Clamped to 0..1, as in Unity.
        /// </summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set { m_FillClockwise = value; }
        }

        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set { m_FillOrigin = value; }
        }

        public bool useSpriteMesh
        {
            get { return m_UseSpriteMesh; }
            set { m_UseSpriteMesh = value; }
        }

        public float alphaHitTestMinimumThreshold
        {
            get { return m_AlphaHitTestMinimumThreshold; }
            set { m_AlphaHitTestMinimumThreshold = value; }
        }

        public bool hasBorder
        {
            get
            {
                Sprite active = overrideSprite;
                return active != null && active.border.sqrMagnitude > 0f;
            }
        }

        public float pixelsPerUnit
        {
            get
            {
                Sprite active = overrideSprite;
                float sprite_pixels_per_unit = active != null ? active.pixelsPerUnit : 100f;
                Canvas found = canvas;
                float reference_pixels_per_unit = found != null ? found.referencePixelsPerUnit : 100f;
                return sprite_pixels_per_unit / reference_pixels_per_unit;
            }
        }

        public override Texture mainTexture
        {
            get
            {
                Sprite active = overrideSprite;
                if (active != null)
                {
                    return active.texture;
                }
                if (material != null && material.mainTexture != null)
                {
                    return material.mainTexture;
                }
                return base.mainTexture;
            }
        }

        /// <summary>
        /// Unity calls SetAllDirty after resizing; this stub does not.
        /// </summary>
        public override void SetNativeSize()
        {
            Sprite active = overrideSprite;
            if (active == null)
            {
                return;
            }
            RectTransform rect_transform = rectTransform;
            if (rect_transform == null)
            {
                return;
            }
            float ppu = pixelsPerUnit;
            rect_transform.anchorMax = rect_transform.anchorMin;
            rect_transform.sizeDelta = new Vector2(active.rect.width / ppu, active.rect.height / ppu);
        }
    }
}
