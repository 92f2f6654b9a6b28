// Engine stand-in: Canvas of UnityEngine (used by UnityEngine.UI), plain and headless: holds values and raises events, draws nothing.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    /// <summary>
    /// The root of a UI tree. It holds its settings; nothing is rendered.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();

        public static event WillRenderCanvases willRenderCanvases;

        [field: SerializeField]
        public RenderMode renderMode { get; set; }

        [field: SerializeField]
        public Camera worldCamera { get; set; }

        [field: SerializeField]
        public float planeDistance { get; set; }

        [field: SerializeField]
        public bool pixelPerfect { get; set; }

        [field: SerializeField]
        public bool overrideSorting { get; set; }

        [field: SerializeField]
        public bool overridePixelPerfect { get; set; }

        [field: SerializeField]
        public int sortingOrder { get; set; }

        [field: SerializeField]
        public int sortingLayerID { get; set; }

        [field: SerializeField]
        public string sortingLayerName { get; set; }

        [field: SerializeField]
        public int targetDisplay { get; set; }

        [field: SerializeField]
        public float referencePixelsPerUnit { get; set; }

        [field: SerializeField]
        public float scaleFactor { get; set; }

        public Canvas()
        {
            planeDistance = 100f;
            referencePixelsPerUnit = 100f;
            scaleFactor = 1f;
            sortingLayerName = "Default";
        }

        public bool isRootCanvas
        {
            get
            {
                Transform parent = transform.parent;
                return parent == null || parent.GetComponentInParent<Canvas>() == null;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                Transform current = transform.parent;
                while (current != null)
                {
                    Canvas found = current.GetComponent<Canvas>();
                    if (found != null)
                    {
                        root = found;
                    }
                    current = current.parent;
                }
                return root;
            }
        }

        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        /// <summary>
        /// In this stub, ForceUpdateCanvases only raises willRenderCanvases for its subscribers.
        /// Unity also rebuilds and batches every canvas, which nothing here does.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
            if (willRenderCanvases != null)
            {
                willRenderCanvases();
            }
        }
    }
}
