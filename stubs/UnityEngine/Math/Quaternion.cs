// Stand-in for the Unity engine: the Quaternion rotation type, written from the game's calls.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A rotation stored as a unit quaternion (x, y, z, w). Euler angles are in degrees and are
    /// applied in the engine's order: z first, then x, then y (all about the fixed world axes).
    /// </summary>
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 1e-6f;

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

        /// <summary>
        /// The rotation as Euler angles in degrees, each in [0, 360). Setting it replaces the
        /// rotation with Quaternion.Euler of the value.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return ToEuler(this); }
            set { this = Euler(value); }
        }

        public Quaternion normalized
        {
            get { return Normalize(this); }
        }

        public void Normalize()
        {
            this = Normalize(this);
        }

        public static Quaternion Normalize(Quaternion q)
        {
            float length = (float)Math.Sqrt(Dot(q, q));
            if (length < Mathf.Epsilon)
            {
                return identity;
            }
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        /// <summary>
        /// A rotation of angle degrees about axis. A zero axis gives identity.
        /// </summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float length = axis.magnitude;
            if (length < Mathf.Epsilon)
            {
                return identity;
            }
            double half = angle * Mathf.Deg2Rad * 0.5;
            double s = Math.Sin(half) / length;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        /// <summary>
        /// Rotates z degrees about the z axis, then x degrees about the x axis, then y degrees
        /// about the y axis.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Mathf.Deg2Rad * 0.5;
            double hy = y * Mathf.Deg2Rad * 0.5;
            double hz = z * Mathf.Deg2Rad * 0.5;
            double sx = Math.Sin(hx);
            double cx = Math.Cos(hx);
            double sy = Math.Sin(hy);
            double cy = Math.Cos(hy);
            double sz = Math.Sin(hz);
            double cz = Math.Cos(hz);

            // The product qy * qx * qz written out.
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        /// <summary>
        /// The opposite rotation: the conjugate divided by the squared length.
        /// </summary>
        public static Quaternion Inverse(Quaternion rotation)
        {
            float sqrLength = Dot(rotation, rotation);
            if (sqrLength < Mathf.Epsilon)
            {
                return identity;
            }
            return new Quaternion(-rotation.x / sqrLength, -rotation.y / sqrLength, -rotation.z / sqrLength, rotation.w / sqrLength);
        }

        /// <summary>
        /// The angle in degrees between two rotations.
        /// </summary>
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
            if (dot > 1f - kEpsilon)
            {
                return 0f;
            }
            return (float)(Math.Acos(dot) * 2.0 * Mathf.Rad2Deg);
        }

        /// <summary>
        /// Applies rhs first, then lhs.
        /// </summary>
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        /// <summary>
        /// Rotates point by rotation (assumed to be of unit length).
        /// </summary>
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            // t = 2 * (q.xyz x v); v' = v + w * t + q.xyz x t
            float tx = 2f * (rotation.y * point.z - rotation.z * point.y);
            float ty = 2f * (rotation.z * point.x - rotation.x * point.z);
            float tz = 2f * (rotation.x * point.y - rotation.y * point.x);
            return new Vector3(
                point.x + rotation.w * tx + (rotation.y * tz - rotation.z * ty),
                point.y + rotation.w * ty + (rotation.z * tx - rotation.x * tz),
                point.z + rotation.w * tz + (rotation.x * ty - rotation.y * tx));
        }

        /// <summary>
        /// True when the two rotations are the same to within kEpsilon (dot product near 1).
        /// </summary>
        public static bool operator ==(Quaternion lhs, Quaternion rhs)
        {
            return Dot(lhs, rhs) > 1f - kEpsilon;
        }

        public static bool operator !=(Quaternion lhs, Quaternion rhs)
        {
            return !(lhs == rhs);
        }

        public bool Equals(Quaternion other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        }

        public override bool Equals(object other)
        {
            return other is Quaternion && Equals((Quaternion)other);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return "(" + x.ToString("F1", CultureInfo.InvariantCulture)
                + ", " + y.ToString("F1", CultureInfo.InvariantCulture)
                + ", " + z.ToString("F1", CultureInfo.InvariantCulture)
                + ", " + w.ToString("F1", CultureInfo.InvariantCulture) + ")";
        }

        private static Vector3 ToEuler(Quaternion q)
        {
            double qx = q.x;
            double qy = q.y;
            double qz = q.z;
            double qw = q.w;
            double length = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            if (length < 1e-30)
            {
                return new Vector3(0f, 0f, 0f);
            }
            qx /= length;
            qy /= length;
            qz /= length;
            qw /= length;

            // x from the rotation matrix R = Ry * Rx * Rz: m12 = -sin(x) and
            // (m02, m22) = cos(x) * (sin(y), cos(y)). Taking cos(x) >= 0 puts x in [-90, 90].
            double m02 = 2.0 * (qx * qz + qw * qy);
            double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);
            double m12 = 2.0 * (qy * qz - qw * qx);
            double ex = Math.Atan2(-m12, Math.Sqrt(m02 * m02 + m22 * m22));

            // With half angles a = y/2, b = x/2, c = z/2, writing out qy * qx * qz gives
            //   qy + qz = (cos b - sin b) sin(a + c),  qw - qx = (cos b - sin b) cos(a + c)
            //   qy - qz = (cos b + sin b) sin(a - c),  qw + qx = (cos b + sin b) cos(a - c)
            // and both factors are >= 0 for x in [-90, 90]. Near x = +-90 one of the two
            // sums is lost in rounding, but then the rotation no longer depends on it, so y and
            // z stay consistent (at exactly +-90 the split between y and z is arbitrary).
            double sum = Math.Atan2(qy + qz, qw - qx);
            double difference = Math.Atan2(qy - qz, qw + qx);
            if (Math.Abs(ex) > Math.PI / 2.0 - 1e-7)
            {
                // Gimbal lock: put the whole turn into y and leave z at 0.
                if (ex > 0.0)
                {
                    sum = difference;
                }
                else
                {
                    difference = sum;
                }
            }
            double ey = sum + difference;
            double ez = sum - difference;
            return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
        }

        private static float WrapDegrees(double radians)
        {
            double degrees = radians * (180.0 / Math.PI);
            degrees %= 360.0;
            if (degrees < 0.0)
            {
                degrees += 360.0;
            }
            float result = (float)degrees;
            if (result >= 360f || result == 0f)
            {
                // Also turns -0 into 0.
                result = 0f;
            }
            return result;
        }
    }
}
