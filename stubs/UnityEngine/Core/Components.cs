// Engine stand-in: the engine's own components (renderers, camera, canvas, sound, colliders,
// particles). Nothing is drawn, played or simulated; they hold their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        internal bool m_Enabled = true;
        [SerializeField]
        internal Material[] m_Materials = new Material[] { new Material() };

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// Hands out the shared material itself, unlike Unity, which gives each renderer its own
        /// copy on first read.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                    m_Materials = new Material[] { new Material() };
                return m_Materials[0];
            }
            set
            {
                if (m_Materials.Length == 0)
                    m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] materials
        {
            get { return m_Materials; }
            set { m_Materials = value; }
        }

        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        internal Sprite m_Sprite;
        [SerializeField]
        internal Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        [SerializeField]
        internal Mesh m_Mesh;

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                    m_Mesh = new Mesh();
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[2];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, value); }
        }

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class ParticleSystem : Component
    {
        public bool loop { get; set; }
        public float startRotation { get; set; }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField]
        internal float m_OrthographicSize = 5f;
        [SerializeField]
        internal bool m_Orthographic = true;

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }

        private float UnitsPerPixel
        {
            get { return m_OrthographicSize * 2f / Screen.height; }
        }

        /// <summary>
        /// Always uses orthographic math and ignores orthographic and fieldOfView, unlike Unity,
        /// which projects through the perspective frustum when orthographic is false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3(c.x + (position.x - Screen.width * 0.5f) * u, c.y + (position.y - Screen.height * 0.5f) * u, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3((position.x - c.x) / u + Screen.width * 0.5f, (position.y - c.y) / u + Screen.height * 0.5f, position.z - c.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(position);
            return new Ray(new Vector3(origin.x, origin.y, transform.position.z), Vector3.forward);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        public void SetAlpha(float alpha)
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch { get; set; } = 1f;

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), transform.lossyScale * (radius * 2f)); }
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

        public virtual bool OverlapPoint(Vector2 point)
        {
            return bounds.Contains(new Vector3(point.x, point.y, bounds.center.z));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField]
        internal Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 c = transform.position + (Vector3)offset;
            Vector3 s = transform.lossyScale;
            return Mathf.Abs(point.x - c.x) <= Mathf.Abs(m_Size.x * s.x) * 0.5f && Mathf.Abs(point.y - c.y) <= Mathf.Abs(m_Size.y * s.y) * 0.5f;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Vector3 point
        {
            get { return m_Point; }
        }
    }

    public static class Physics
    {
        /// <summary>Hits the box colliders whose bounds the ray passes through; nearest first.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, -1);
        }

        /// <summary>
        /// The layer mask is ignored, unlike Unity, which tests only colliders on the layers it
        /// selects.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Object o in Player.FindObjects(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (!c.enabled)
                    continue;
                float distance;
                if (c.bounds.IntersectRay(ray, out distance) && distance <= maxDistance && (!found || distance < hitInfo.m_Distance))
                {
                    found = true;
                    hitInfo.m_Collider = c;
                    hitInfo.m_Distance = distance;
                    hitInfo.m_Point = ray.GetPoint(distance);
                }
            }
            return found;
        }
    }
}
