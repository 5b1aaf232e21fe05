// Engine stand-in: the asset types of UnityEngine (text, textures, sprites, materials, fonts,
// meshes). Nothing is drawn or played; they hold their values.
using System;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(instance, "Awake");
            Messages.Call(instance, "OnEnable");
            return instance;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get
            {
                int start = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, start, m_Bytes.Length - start);
            }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class Texture : Object
    {
        [SerializeField]
        internal int m_Width = 4;
        [SerializeField]
        internal int m_Height = 4;

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D() : this(4, 4)
        {
        }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture()
        {
        }
    }

    public class Sprite : Object
    {
        [SerializeField]
        internal Texture2D m_Texture;
        [SerializeField]
        internal Rect m_Rect;

        /// <summary>
        /// The pivot is dropped and pixelsPerUnit stays fixed at 100, unlike Unity, which keeps
        /// both on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.m_Texture = texture;
            sprite.m_Rect = rect;
            return sprite;
        }

        public Texture2D texture
        {
            get { return m_Texture; }
        }

        public Rect rect
        {
            get { return m_Rect; }
        }

        public Rect textureRect
        {
            get { return m_Rect; }
        }

        public float pixelsPerUnit
        {
            get { return 100f; }
        }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, object> m_Values = new System.Collections.Generic.Dictionary<string, object>();
        [SerializeField]
        internal Color m_Color = Color.white;

        public Material()
        {
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public void SetColor(string name, Color value)
        {
            m_Values[name] = value;
            if (name == "_Color")
                m_Color = value;
        }

        public Color GetColor(string name)
        {
            object value;
            if (name == "_Color")
                return m_Color;
            return m_Values.TryGetValue(name, out value) ? (Color)value : Color.clear;
        }

        public Texture GetTexture(string name)
        {
            object value;
            return m_Values.TryGetValue(name, out value) ? value as Texture : null;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            m_Values[name + "_ST.scale"] = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            m_Values[name + "_ST.offset"] = value;
        }
    }

    public class Font : Object
    {
        [SerializeField]
        internal string[] m_FontNames = new string[0];

        public Font()
        {
        }

        public string[] fontNames
        {
            get { return m_FontNames; }
            set { m_FontNames = value; }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
        }

        public void MarkDynamic()
        {
        }
    }

    public class AnimationClip : Object
    {
    }
}
