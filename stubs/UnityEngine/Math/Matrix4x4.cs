// Engine stand-in: UnityEngine.Matrix4x4, a plain replacement for Unity's type of that name.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>, IFormattable
    {
        public float m00;
        public float m10;
        public float m20;
        public float m30;

        public float m01;
        public float m11;
        public float m21;
        public float m31;

        public float m02;
        public float m12;
        public float m22;
        public float m32;

        public float m03;
        public float m13;
        public float m23;
        public float m33;

        private static readonly Matrix4x4 zeroMatrix = new Matrix4x4(
            new Vector4(0, 0, 0, 0),
            new Vector4(0, 0, 0, 0),
            new Vector4(0, 0, 0, 0),
            new Vector4(0, 0, 0, 0));

        public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
        {
            m00 = column0.x; m01 = column1.x; m02 = column2.x; m03 = column3.x;
            m10 = column0.y; m11 = column1.y; m12 = column2.y; m13 = column3.y;
            m20 = column0.z; m21 = column1.z; m22 = column2.z; m23 = column3.z;
            m30 = column0.w; m31 = column1.w; m32 = column2.w; m33 = column3.w;
        }

        public Vector4 GetColumn(int index)
        {
            switch (index)
            {
                case 0: return new Vector4(m00, m10, m20, m30);
                case 1: return new Vector4(m01, m11, m21, m31);
                case 2: return new Vector4(m02, m12, m22, m32);
                case 3: return new Vector4(m03, m13, m23, m33);
                default:
                    throw new IndexOutOfRangeException("Invalid column index!");
            }
        }

        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            Vector3 res;
            res.x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
            res.y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
            res.z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
            return res;
        }

        public static Matrix4x4 Rotate(Quaternion q)
        {
            float x = q.x * 2.0F;
            float y = q.y * 2.0F;
            float z = q.z * 2.0F;
            float xx = q.x * x;
            float yy = q.y * y;
            float zz = q.z * z;
            float xy = q.x * y;
            float xz = q.x * z;
            float yz = q.y * z;
            float wx = q.w * x;
            float wy = q.w * y;
            float wz = q.w * z;

            Matrix4x4 m;
            m.m00 = 1.0f - (yy + zz); m.m10 = xy + wz; m.m20 = xz - wy; m.m30 = 0.0F;
            m.m01 = xy - wz; m.m11 = 1.0f - (xx + zz); m.m21 = yz + wx; m.m31 = 0.0F;
            m.m02 = xz + wy; m.m12 = yz - wx; m.m22 = 1.0f - (xx + yy); m.m32 = 0.0F;
            m.m03 = 0.0F; m.m13 = 0.0F; m.m23 = 0.0F; m.m33 = 1.0F;
            return m;
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Matrix4x4 m = Rotate(q);
            m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
            m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
            m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            return m;
        }

        public Matrix4x4 inverse
        {
            get { return Inverse(this); }
        }

        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            double s0 = (double)m.m00 * m.m11 - (double)m.m10 * m.m01;
            double s1 = (double)m.m00 * m.m12 - (double)m.m10 * m.m02;
            double s2 = (double)m.m00 * m.m13 - (double)m.m10 * m.m03;
            double s3 = (double)m.m01 * m.m12 - (double)m.m11 * m.m02;
            double s4 = (double)m.m01 * m.m13 - (double)m.m11 * m.m03;
            double s5 = (double)m.m02 * m.m13 - (double)m.m12 * m.m03;

            double c5 = (double)m.m22 * m.m33 - (double)m.m32 * m.m23;
            double c4 = (double)m.m21 * m.m33 - (double)m.m31 * m.m23;
            double c3 = (double)m.m21 * m.m32 - (double)m.m31 * m.m22;
            double c2 = (double)m.m20 * m.m33 - (double)m.m30 * m.m23;
            double c1 = (double)m.m20 * m.m32 - (double)m.m30 * m.m22;
            double c0 = (double)m.m20 * m.m31 - (double)m.m30 * m.m21;

            double det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
            if (det == 0.0 || double.IsNaN(det) || double.IsInfinity(det))
            {
                return zeroMatrix;
            }
            double invDet = 1.0 / det;

            Matrix4x4 r;
            r.m00 = (float)((m.m11 * c5 - m.m12 * c4 + m.m13 * c3) * invDet);
            r.m01 = (float)((-m.m01 * c5 + m.m02 * c4 - m.m03 * c3) * invDet);
            r.m02 = (float)((m.m31 * s5 - m.m32 * s4 + m.m33 * s3) * invDet);
            r.m03 = (float)((-m.m21 * s5 + m.m22 * s4 - m.m23 * s3) * invDet);

            r.m10 = (float)((-m.m10 * c5 + m.m12 * c2 - m.m13 * c1) * invDet);
            r.m11 = (float)((m.m00 * c5 - m.m02 * c2 + m.m03 * c1) * invDet);
            r.m12 = (float)((-m.m30 * s5 + m.m32 * s2 - m.m33 * s1) * invDet);
            r.m13 = (float)((m.m20 * s5 - m.m22 * s2 + m.m23 * s1) * invDet);

            r.m20 = (float)((m.m10 * c4 - m.m11 * c2 + m.m13 * c0) * invDet);
            r.m21 = (float)((-m.m00 * c4 + m.m01 * c2 - m.m03 * c0) * invDet);
            r.m22 = (float)((m.m30 * s4 - m.m31 * s2 + m.m33 * s0) * invDet);
            r.m23 = (float)((-m.m20 * s4 + m.m21 * s2 - m.m23 * s0) * invDet);

            r.m30 = (float)((-m.m10 * c3 + m.m11 * c1 - m.m12 * c0) * invDet);
            r.m31 = (float)((m.m00 * c3 - m.m01 * c1 + m.m02 * c0) * invDet);
            r.m32 = (float)((-m.m30 * s3 + m.m31 * s1 - m.m32 * s0) * invDet);
            r.m33 = (float)((m.m20 * s3 - m.m21 * s1 + m.m22 * s0) * invDet);
            return r;
        }

        public override bool Equals(object other)
        {
            if (!(other is Matrix4x4))
            {
                return false;
            }
            return Equals((Matrix4x4)other);
        }

        public bool Equals(Matrix4x4 other)
        {
            return GetColumn(0).Equals(other.GetColumn(0))
                && GetColumn(1).Equals(other.GetColumn(1))
                && GetColumn(2).Equals(other.GetColumn(2))
                && GetColumn(3).Equals(other.GetColumn(3));
        }

        public override int GetHashCode()
        {
            return GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return ToString(null, null);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format))
            {
                format = "F5";
            }
            if (formatProvider == null)
            {
                formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            }
            return string.Format("{0}\t{1}\t{2}\t{3}\n{4}\t{5}\t{6}\t{7}\n{8}\t{9}\t{10}\t{11}\n{12}\t{13}\t{14}\t{15}\n",
                m00.ToString(format, formatProvider), m01.ToString(format, formatProvider), m02.ToString(format, formatProvider), m03.ToString(format, formatProvider),
                m10.ToString(format, formatProvider), m11.ToString(format, formatProvider), m12.ToString(format, formatProvider), m13.ToString(format, formatProvider),
                m20.ToString(format, formatProvider), m21.ToString(format, formatProvider), m22.ToString(format, formatProvider), m23.ToString(format, formatProvider),
                m30.ToString(format, formatProvider), m31.ToString(format, formatProvider), m32.ToString(format, formatProvider), m33.ToString(format, formatProvider));
        }
    }
}
