// Engine stand-in: Text of UnityEngine.UI, plain and headless: holds values and raises events, draws nothing.
namespace UnityEngine.UI
{
    /// <summary>
    /// A label. The string and the font settings are held; nothing is drawn. Defaults are
    /// Unity's: size 14, upper-left, rich text on, dark grey.
    /// </summary>
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private Font m_Font;

        [SerializeField]
        private int m_FontSize = 14;

        [SerializeField]
        private FontStyle m_FontStyle = FontStyle.Normal;

        [SerializeField]
        private bool m_BestFit;

        [SerializeField]
        private int m_MinSize = 10;

        [SerializeField]
        private int m_MaxSize = 40;

        [SerializeField]
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;

        [SerializeField]
        private bool m_AlignByGeometry;

        [SerializeField]
        private bool m_RichText = true;

        [SerializeField]
        private float m_LineSpacing = 1f;

        [SerializeField]
        protected string m_Text = string.Empty;

        protected Text()
        {
            color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        }

        public Font font
        {
            get { return m_Font; }
            set
            {
                if (m_Font != value)
                {
                    m_Font = value;
                    SetAllDirty();
                }
            }
        }

        /// <summary>
        /// Null is stored as the empty string, as in Unity.
        /// </summary>
        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string new_text = value == null ? string.Empty : value;
                if (m_Text != new_text)
                {
                    m_Text = new_text;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public bool supportRichText
        {
            get { return m_RichText; }
            set { m_RichText = value; }
        }

        public bool resizeTextForBestFit
        {
            get { return m_BestFit; }
            set { m_BestFit = value; }
        }

        public int resizeTextMinSize
        {
            get { return m_MinSize; }
            set { m_MinSize = value; }
        }

        public int resizeTextMaxSize
        {
            get { return m_MaxSize; }
            set { m_MaxSize = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public bool alignByGeometry
        {
            get { return m_AlignByGeometry; }
            set { m_AlignByGeometry = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            // Unity marks the text dirty on a new size; this stub only stores it.
            set { m_FontSize = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }

        public float pixelsPerUnit
        {
            get
            {
                // This stub always takes the canvas scale factor; Unity uses the font's own size
                // over fontSize when the font is not dynamic.
                Canvas found = canvas;
                return found == null ? 1f : found.scaleFactor;
            }
        }

        public override Texture mainTexture
        {
            get
            {
                if (font != null && font.material != null && font.material.mainTexture != null)
                {
                    return font.material.mainTexture;
                }
                return base.mainTexture;
            }
        }
    }
}
