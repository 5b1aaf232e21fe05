// Engine stand-in: UnityEngine.Bounds, a plain replacement for Unity's type of that name.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// This stub has no size property; Unity's Bounds exposes size as twice the extents.
    /// </summary>
    [Serializable]
    public struct Bounds : IEquatable<Bounds>, IFormattable
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5F;
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        public Vector3 min
        {
            get { return center - extents; }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return center + extents; }
            set { SetMinMax(min, value); }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extents = (max - min) * 0.5F;
            center = min + extents;
        }

        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        public bool IntersectRay(Ray ray, out float distance)
        {
            Vector3 origin = ray.origin;
            Vector3 direction = ray.direction;
            Vector3 bMin = min;
            Vector3 bMax = max;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i];
                float d = direction[i];
                if (Math.Abs(d) < Mathf.Epsilon)
                {
                    if (o < bMin[i] || o > bMax[i])
                    {
                        distance = 0F;
                        return false;
                    }
                }
                else
                {
                    float inv = 1F / d;
                    float t1 = (bMin[i] - o) * inv;
                    float t2 = (bMax[i] - o) * inv;
                    if (t1 > t2)
                    {
                        float temp = t1;
                        t1 = t2;
                        t2 = temp;
                    }
                    if (t1 > tMin)
                    {
                        tMin = t1;
                    }
                    if (t2 < tMax)
                    {
                        tMax = t2;
                    }
                    if (tMin > tMax)
                    {
                        distance = 0F;
                        return false;
                    }
                }
            }
            if (tMax < 0F)
            {
                distance = 0F;
                return false;
            }
            distance = tMin;
            return true;
        }

        public bool Contains(Vector3 point)
        {
            Vector3 bMin = min;
            Vector3 bMax = max;
            return point.x >= bMin.x && point.x <= bMax.x &&
                point.y >= bMin.y && point.y <= bMax.y &&
                point.z >= bMin.z && point.z <= bMax.z;
        }

        public override bool Equals(object other)
        {
            if (!(other is Bounds))
            {
                return false;
            }
            return Equals((Bounds)other);
        }

        public bool Equals(Bounds other)
        {
            return center.Equals(other.center) && extents.Equals(other.extents);
        }

        public override int GetHashCode()
        {
            return center.GetHashCode() ^ (extents.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return ToString(null, null);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (formatProvider == null)
            {
                formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            }
            return string.Format("Center: {0}, Extents: {1}", m_Center.ToString(format, formatProvider), m_Extents.ToString(format, formatProvider));
        }
    }
}
