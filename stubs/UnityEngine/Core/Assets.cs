// Engine stand-in: the asset types of UnityEngine (textures, sprites, materials, meshes, fonts, clips). They hold their
// values; nothing is drawn or played. A missing art asset is a blank placeholder of its type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
        Mirror,
        MirrorOnce
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }

    public class TextAsset : Object
    {
        private readonly string textValue;
        private readonly byte[] bytesValue;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            textValue = text;
            bytesValue = System.Text.Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            bytesValue = bytes;
            textValue = System.Text.Encoding.UTF8.GetString(bytes);
        }

        public string text
        {
            get { return textValue; }
        }

        public byte[] bytes
        {
            get { return bytesValue; }
        }

        public override string ToString()
        {
            return textValue;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The format and mip_chain arguments are ignored and pixels are always held as Color
        /// values, unlike Unity, where the format sets the storage.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mip_chain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public static Texture2D whiteTexture
        {
            get
            {
                Texture2D texture = new Texture2D(4, 4);
                for (int i = 0; i < texture.pixels.Length; i++)
                {
                    texture.pixels[i] = Color.white;
                }
                return texture;
            }
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped, whatever wrapMode says, unlike Unity, which
        /// repeats them when wrapMode is Repeat.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int block_width, int block_height)
        {
            Color[] block = new Color[block_width * block_height];
            for (int j = 0; j < block_height; j++)
            {
                for (int i = 0; i < block_width; i++)
                {
                    block[j * block_width + i] = pixels[(y + j) * width + x + i];
                }
            }
            return block;
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        public void SetPixels(int x, int y, int block_width, int block_height, Color[] colors)
        {
            for (int j = 0; j < block_height; j++)
            {
                for (int i = 0; i < block_width; i++)
                {
                    pixels[(y + j) * width + x + i] = colors[j * block_width + i];
                }
            }
        }

        public void Apply()
        {
        }

        public void Apply(bool update_mipmaps)
        {
        }

        public void Apply(bool update_mipmaps, bool make_no_longer_readable)
        {
        }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); }
        }

        public Sprite()
        {
            texture = new Texture2D(1, 1);
            rect = new Rect(0, 0, 1, 1);
            pixelsPerUnit = 100f;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixels_per_unit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixels_per_unit };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixels_per_unit, uint extrude, SpriteMeshType mesh_type, Vector4 border)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixels_per_unit, border = border };
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader, unlike Unity, which returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            return name.GetHashCode();
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader;
        public int renderQueue;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Material() : this((Shader)null)
        {
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        /// <summary>
        /// True only for properties already set on this material, unlike Unity, which asks the
        /// shader.
        /// </summary>
        public bool HasProperty(string name)
        {
            return colors.ContainsKey(name) || floats.ContainsKey(name) || textures.ContainsKey(name);
        }

        public Color GetColor(string name)
        {
            Color value;
            return colors.TryGetValue(name, out value) ? value : Color.white;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetInt(string name, int value)
        {
            floats[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture value;
            return textures.TryGetValue(name, out value) ? value : null;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public Vector3[] normals = new Vector3[0];

        public Bounds bounds { get; set; }

        /// <summary>
        /// normals are left as they were, unlike Unity's Clear, which empties them too.
        /// </summary>
        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
            colors = new Color[0];
        }

        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
        }
    }

    public struct CharacterInfo
    {
        public int index;
        public int advance;
        public int glyphWidth;
        public int glyphHeight;
        public int size;
        public FontStyle style;
    }

    public sealed class Font : Object
    {
        public Material material = new Material();
        public int fontSize = 14;

        /// <summary>
        /// Always true with made-up metrics: size 0 with fontSize 14 gives advance and glyphWidth 7
        /// and glyphHeight 14. Unity returns false for a character not in the font texture.
        /// </summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int pixel_size = size <= 0 ? fontSize : size;
            info = new CharacterInfo { index = ch, advance = (pixel_size + 1) / 2, glyphWidth = (pixel_size + 1) / 2, glyphHeight = pixel_size, size = pixel_size, style = style };
            return true;
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            return GetCharacterInfo(ch, out info, size, FontStyle.Normal);
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info)
        {
            return GetCharacterInfo(ch, out info, 0, FontStyle.Normal);
        }

        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
        }
    }

    public sealed class AnimationClip : Object
    {
        public float length;
        public float frameRate = 60f;
        public bool legacy;
        public WrapMode wrapMode;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    /// <summary>
    /// A clip's call at its time of a method of the animated object's behaviours, with one parameter.
    /// </summary>
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public float floatParameter;
        public string stringParameter = string.Empty;
        public Object objectReferenceParameter;
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8
    }
}
