// Stand-in for Unity's UnityEngine.Quaternion (math only): the members the game and Transform use.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Euler angles in degrees, each in [0, 360); the rotation is z first, then x, then y.
        public Vector3 eulerAngles
        {
            get
            {
                double m12 = 2.0 * (y * z - w * x);
                double sinX = Math.Clamp(-m12, -1.0, 1.0);
                double ex = Math.Asin(sinX);
                double ey;
                double ez;
                if (Math.Abs(sinX) < 0.9999995)
                {
                    ey = Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y));
                    ez = Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z));
                }
                else
                {
                    // Gimbal lock: x is +-90 degrees and only y + z (or y - z) is defined; put it all in y.
                    ey = Math.Atan2(-2.0 * (x * z - w * y), 1.0 - 2.0 * (y * y + z * z));
                    ez = 0.0;
                }
                return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
            }
            set
            {
                this = Euler(value);
            }
        }

        public Quaternion normalized { get { return Normalize(this); } }

        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            if (n.sqrMagnitude == 0f)
            {
                return identity;
            }
            double half = angle * Mathf.Deg2Rad * 0.5;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        // Rotation whose +z points along forward and whose +y is as close to upwards as possible.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 zAxis = forward.normalized;
            // A zero forward gives identity silently in this stub, while Unity also logs that the
            // look rotation viewing vector is zero.
            if (zAxis.sqrMagnitude == 0f)
            {
                return identity;
            }
            Vector3 xAxis = Vector3.Cross(upwards, zAxis);
            if (xAxis.sqrMagnitude < 1e-12f)
            {
                // forward is parallel to upwards: fall back to the shortest turn from +z.
                return FromToRotation(Vector3.forward, zAxis);
            }
            xAxis = xAxis.normalized;
            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            return FromBasis(xAxis, yAxis, zAxis);
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float n = Dot(rotation, rotation);
            if (n == 0f)
            {
                return rotation;
            }
            return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
        }

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = (float)Math.Sqrt(Dot(q, q));
            if (mag < Mathf.Epsilon)
            {
                return identity;
            }
            return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        // Spherical interpolation along the shorter arc; t is clamped to [0, 1].
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            double dot = Dot(a, b);
            if (dot < 0.0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            double wa;
            double wb;
            if (dot > 0.9995)
            {
                wa = 1.0 - t;
                wb = t;
            }
            else
            {
                double theta = Math.Acos(dot);
                double sinTheta = Math.Sin(theta);
                wa = Math.Sin((1.0 - t) * theta) / sinTheta;
                wb = Math.Sin(t * theta) / sinTheta;
            }
            return Normalize(new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w)));
        }

        // lhs * rhs rotates by rhs first, then by lhs.
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        // Applies the rotation matrix of a unit quaternion (a zero quaternion leaves the point unchanged, as in Unity).
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x2 = rotation.x * 2f;
            float y2 = rotation.y * 2f;
            float z2 = rotation.z * 2f;
            float xx = rotation.x * x2;
            float yy = rotation.y * y2;
            float zz = rotation.z * z2;
            float xy = rotation.x * y2;
            float xz = rotation.x * z2;
            float yz = rotation.y * z2;
            float wx = rotation.w * x2;
            float wy = rotation.w * y2;
            float wz = rotation.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
                (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
                (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
        }

        // Unity's rule: two rotations are equal when their dot product is within 1e-6 of 1.
        public static bool operator ==(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) > 1f - 1e-6f; }
        public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

        public bool Equals(Quaternion other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w); }
        public override bool Equals(object other) { return other is Quaternion q && Equals(q); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }

        static float WrapDegrees(double radians)
        {
            double degrees = radians * (180.0 / Math.PI) % 360.0;
            if (degrees < 0.0)
            {
                degrees += 360.0;
            }
            float result = (float)degrees;
            return result >= 360f ? 0f : result;
        }

        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            from = from.normalized;
            to = to.normalized;
            float dot = Vector3.Dot(from, to);
            if (dot < -0.999999f)
            {
                Vector3 axis = Vector3.Cross(Vector3.right, from);
                if (axis.sqrMagnitude < 1e-12f)
                {
                    axis = Vector3.Cross(Vector3.up, from);
                }
                return AngleAxis(180f, axis);
            }
            Vector3 c = Vector3.Cross(from, to);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + dot));
        }

        // Rotation taking the unit axes to the given orthonormal basis (the columns of its matrix).
        static Quaternion FromBasis(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis)
        {
            float m00 = xAxis.x, m01 = yAxis.x, m02 = zAxis.x;
            float m10 = xAxis.y, m11 = yAxis.y, m12 = zAxis.y;
            float m20 = xAxis.z, m21 = yAxis.z, m22 = zAxis.z;
            float trace = m00 + m11 + m22;
            Quaternion q;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            else if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
                q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
            }
            return Normalize(q);
        }
    }
}
