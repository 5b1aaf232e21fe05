// Engine stand-in: the asset types of UnityEngine (text, textures, sprites, materials, sound,
// fonts, meshes). Nothing is drawn or played; they hold their values.
using System;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            MethodInvoke(instance, "Awake");
            MethodInvoke(instance, "OnEnable");
            return instance;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        private static void MethodInvoke(ScriptableObject instance, string name)
        {
            System.Reflection.MethodInfo method = Messages.Find(instance.GetType(), name, 0);
            if (method != null)
                Messages.Invoke(instance, method, null);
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

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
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

        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D() : this(4, 4)
        {
        }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        public static Texture2D whiteTexture
        {
            get { return new Texture2D(4, 4); }
        }

        public static Texture2D blackTexture
        {
            get { return new Texture2D(4, 4); }
        }

        public Color GetPixel(int x, int y)
        {
            return m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
                m_Pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels()
        {
            return (Color[])m_Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            m_Pixels = (Color[])colors.Clone();
        }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
            return true;
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public bool LoadImage(byte[] data)
        {
            return data != null && data.Length > 0;
        }

        public byte[] EncodeToPNG()
        {
            return new byte[0];
        }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }

        public static RenderTexture active { get; set; }

        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }
    }

    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }

    public class Sprite : Object
    {
        [SerializeField]
        internal Texture2D m_Texture;
        [SerializeField]
        internal Rect m_Rect;
        [SerializeField]
        internal Vector2 m_Pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.m_Texture = texture;
            sprite.m_Rect = rect;
            sprite.m_Pivot = pivot;
            return sprite;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot);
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

        public Vector2 pivot
        {
            get { return m_Pivot; }
        }

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(m_Rect.width / 100f, m_Rect.height / 100f, 0f)); }
        }

        public float pixelsPerUnit
        {
            get { return 100f; }
        }

        public Vector4 border
        {
            get { return Vector4.zero; }
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }

        public static int PropertyToID(string name)
        {
            return name.GetHashCode();
        }
    }

    public class Material : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, object> m_Values = new System.Collections.Generic.Dictionary<string, object>();

        [SerializeField]
        internal Shader m_Shader;
        [SerializeField]
        internal Color m_Color = Color.white;
        [SerializeField]
        internal Texture m_MainTexture;

        public Material()
        {
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Color = source.m_Color;
            m_MainTexture = source.m_MainTexture;
            foreach (System.Collections.Generic.KeyValuePair<string, object> pair in source.m_Values)
                m_Values[pair.Key] = pair.Value;
            name = source.name;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Texture mainTexture
        {
            get { return m_MainTexture; }
            set { m_MainTexture = value; }
        }

        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }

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

        public void SetFloat(string name, float value)
        {
            m_Values[name] = value;
        }

        public float GetFloat(string name)
        {
            object value;
            return m_Values.TryGetValue(name, out value) ? (float)value : 0f;
        }

        public void SetInt(string name, int value)
        {
            m_Values[name] = (float)value;
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetTexture(string name, Texture value)
        {
            m_Values[name] = value;
            if (name == "_MainTex")
                m_MainTexture = value;
        }

        public Texture GetTexture(string name)
        {
            object value;
            return m_Values.TryGetValue(name, out value) ? value as Texture : null;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            m_Values[name + "_ST.scale"] = value;
            if (name == "_MainTex")
                mainTextureScale = value;
        }

        public Vector2 GetTextureScale(string name)
        {
            object value;
            return m_Values.TryGetValue(name + "_ST.scale", out value) ? (Vector2)value : Vector2.one;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            m_Values[name + "_ST.offset"] = value;
            if (name == "_MainTex")
                mainTextureOffset = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            object value;
            return m_Values.TryGetValue(name + "_ST.offset", out value) ? (Vector2)value : Vector2.zero;
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Values[name] = value;
        }

        public bool HasProperty(string name)
        {
            return m_Values.ContainsKey(name) || name == "_Color" || name == "_MainTex";
        }

        public void EnableKeyword(string keyword)
        {
        }

        public void DisableKeyword(string keyword)
        {
        }
    }

    public class Font : Object
    {
        [SerializeField]
        internal string[] m_FontNames = new string[0];

        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public string[] fontNames
        {
            get { return m_FontNames; }
            set { m_FontNames = value; }
        }

        public bool dynamic
        {
            get { return true; }
        }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            Font font = new Font(fontname);
            font.m_FontNames = new string[] { fontname };
            return font;
        }
    }

    public class AudioClip : Object
    {
        public float length
        {
            get { return 1f; }
        }

        public int samples
        {
            get { return 44100; }
        }

        public int frequency
        {
            get { return 44100; }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Bounds bounds { get; set; }

        public int vertexCount
        {
            get { return vertices.Length; }
        }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices)
                b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
        }

        public void MarkDynamic()
        {
        }

        public void CombineMeshes(CombineInstance[] combine)
        {
            CombineMeshes(combine, true, true);
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            System.Collections.Generic.List<Vector3> v = new System.Collections.Generic.List<Vector3>();
            System.Collections.Generic.List<int> t = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<Vector2> u = new System.Collections.Generic.List<Vector2>();
            foreach (CombineInstance c in combine)
            {
                if (c.mesh == null)
                    continue;
                int offset = v.Count;
                foreach (Vector3 p in c.mesh.vertices)
                    v.Add(useMatrices ? c.transform.MultiplyPoint3x4(p) : p);
                foreach (int i in c.mesh.triangles)
                    t.Add(i + offset);
                u.AddRange(c.mesh.uv);
            }
            vertices = v.ToArray();
            triangles = t.ToArray();
            uv = u.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips
        {
            get { return new AnimationClip[0]; }
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 0.5f;
        public float frameRate { get; set; } = 30f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }
}
