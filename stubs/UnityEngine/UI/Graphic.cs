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

        public static Material defaultGraphicMaterial
        {
            // Every read gives a new Material here. Unity returns one shared default canvas
            // material.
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

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer r = GetComponent<CanvasRenderer>();
                return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        internal string m_Text = string.Empty;
        [SerializeField]
        internal int m_FontSize = 14;
        [SerializeField]
        internal TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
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

        public float lineSpacing { get; set; } = 1f;

        public virtual float preferredWidth
        {
            // This is an estimate of 0.6 of the font size per character, so "abc" at size 14 gives
            // 25.2. Unity measures the font's glyphs.
            get { return m_Text.Length * m_FontSize * 0.6f; }
        }

        public virtual float preferredHeight
        {
            get { return (m_Text.Split('\n').Length) * m_FontSize * lineSpacing; }
        }

        public void FontTextureChanged()
        {
        }
    }

    public class Image : Graphic
    {
        [SerializeField]
        internal Sprite m_Sprite;
        [SerializeField]
        internal float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public override Texture mainTexture
        {
            get { return m_Sprite != null ? m_Sprite.texture : null; }
        }

        public override void SetNativeSize()
        {
            if (m_Sprite != null && rectTransform != null)
                rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField]
        internal Texture m_Texture;

        public override Texture mainTexture
        {
            get { return m_Texture; }
        }
    }

    public class Mask : UIBehaviour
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
}
