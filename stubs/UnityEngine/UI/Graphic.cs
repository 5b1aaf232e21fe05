// Engine stand-in: UnityEngine.UI graphics (Text, Image, RawImage) holding what they would show.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        internal Color m_Color = Color.white;
        [SerializeField]
        internal Material m_Material;
        [SerializeField]
        internal bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material ?? defaultMaterial; }
            set { m_Material = value; }
        }

        public virtual Material materialForRendering
        {
            get { return material; }
        }

        public static Material defaultGraphicMaterial
        {
            get { return new Material(); }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Texture mainTexture
        {
            get { return null; }
        }

        public bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer r = GetComponent<CanvasRenderer>();
                return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        public int depth
        {
            get { return transform.GetSiblingIndex(); }
        }

        public virtual void SetAllDirty()
        {
        }

        public virtual void SetLayoutDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetMaterialDirty()
        {
        }

        public virtual void SetNativeSize()
        {
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = m_Color;
            c.a = alpha;
            m_Color = c;
        }

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            m_Color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, m_Color.a);
        }
    }

    public enum CanvasUpdate
    {
        Prelayout,
        Layout,
        PostLayout,
        PreRender,
        LatePreRender
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        internal string m_Text = string.Empty;
        [SerializeField]
        internal Font m_Font;
        [SerializeField]
        internal int m_FontSize = 14;
        [SerializeField]
        internal TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public UnityEngine.FontStyle fontStyle { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public float lineSpacing { get; set; } = 1f;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public bool alignByGeometry { get; set; }

        public virtual float preferredWidth
        {
            get { return m_Text.Length * m_FontSize * 0.6f; }
        }

        public virtual float preferredHeight
        {
            get { return (m_Text.Split('\n').Length) * m_FontSize * lineSpacing; }
        }

        public float pixelsPerUnit
        {
            get { return 1f; }
        }

        public TextGenerator cachedTextGenerator
        {
            get { return new TextGenerator(this); }
        }

        public TextGenerator cachedTextGeneratorForLayout
        {
            get { return new TextGenerator(this); }
        }

        public void FontTextureChanged()
        {
        }
    }

    public class TextGenerator
    {
        private readonly Text m_Text;

        public TextGenerator()
        {
        }

        internal TextGenerator(Text text)
        {
            m_Text = text;
        }

        public int lineCount
        {
            get { return m_Text == null ? 0 : m_Text.text.Split('\n').Length; }
        }

        public int characterCount
        {
            get { return m_Text == null ? 0 : m_Text.text.Length; }
        }

        public int characterCountVisible
        {
            get { return characterCount; }
        }
    }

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

        [SerializeField]
        internal Sprite m_Sprite;
        [SerializeField]
        internal Sprite m_OverrideSprite;
        [SerializeField]
        internal Type m_Type;
        [SerializeField]
        internal float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite ?? m_Sprite; }
            set { m_OverrideSprite = value; }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public FillMethod fillMethod { get; set; }
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        public bool fillCenter { get; set; } = true;
        public bool preserveAspect { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }

        public override Texture mainTexture
        {
            get { return m_Sprite != null ? m_Sprite.texture : null; }
        }

        public bool hasBorder
        {
            get { return false; }
        }

        public float preferredWidth
        {
            get { return m_Sprite != null ? m_Sprite.rect.width : 0f; }
        }

        public float preferredHeight
        {
            get { return m_Sprite != null ? m_Sprite.rect.height : 0f; }
        }

        public override void SetNativeSize()
        {
            if (m_Sprite != null && rectTransform != null)
                rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        internal Texture m_Texture;
        [SerializeField]
        internal Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        public override Texture mainTexture
        {
            get { return m_Texture; }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set { m_UVRect = value; }
        }
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class RectMask2D : UIBehaviour
    {
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField]
        internal Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField]
        internal Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set { m_EffectDistance = value; }
        }

        public bool useGraphicAlpha { get; set; } = true;
    }

    public class Outline : Shadow
    {
    }
}

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }
}
