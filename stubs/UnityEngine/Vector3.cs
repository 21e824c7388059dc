// Stand-in for UnityEngine's Vector3 (Unity engine), written for this project's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float inX, float inY, float inZ)
        {
            x = inX;
            y = inY;
            z = inZ;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public float sqrMagnitude
        {
            get
            {
                return x * x + y * y + z * z;
            }
        }

        public float magnitude
        {
            get
            {
                return (float)Math.Sqrt(x * x + y * y + z * z);
            }
        }

        /// <summary>
        /// Unit vector in the same direction, or zero for a vector too short to normalise.
        /// </summary>
        public Vector3 normalized
        {
            get
            {
                float length = magnitude;
                if (length > 1e-5f)
                {
                    return this / length;
                }
                return zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static Vector3 Lerp(Vector3 inA, Vector3 inB, float inT)
        {
            inT = Mathf.Clamp01(inT);
            return new Vector3(inA.x + (inB.x - inA.x) * inT, inA.y + (inB.y - inA.y) * inT, inA.z + (inB.z - inA.z) * inT);
        }

        public static float Distance(Vector3 inA, Vector3 inB)
        {
            return (inA - inB).magnitude;
        }

        public static float Dot(Vector3 inA, Vector3 inB)
        {
            return inA.x * inB.x + inA.y * inB.y + inA.z * inB.z;
        }

        public static Vector3 Cross(Vector3 inA, Vector3 inB)
        {
            return new Vector3(inA.y * inB.z - inA.z * inB.y, inA.z * inB.x - inA.x * inB.z, inA.x * inB.y - inA.y * inB.x);
        }

        public static Vector3 operator +(Vector3 inA, Vector3 inB)
        {
            return new Vector3(inA.x + inB.x, inA.y + inB.y, inA.z + inB.z);
        }

        public static Vector3 operator -(Vector3 inA, Vector3 inB)
        {
            return new Vector3(inA.x - inB.x, inA.y - inB.y, inA.z - inB.z);
        }

        public static Vector3 operator *(Vector3 inA, float inScale)
        {
            return new Vector3(inA.x * inScale, inA.y * inScale, inA.z * inScale);
        }

        public static Vector3 operator *(float inScale, Vector3 inA)
        {
            return new Vector3(inA.x * inScale, inA.y * inScale, inA.z * inScale);
        }

        public static Vector3 operator /(Vector3 inA, float inDivisor)
        {
            return new Vector3(inA.x / inDivisor, inA.y / inDivisor, inA.z / inDivisor);
        }

        /// <summary>
        /// Approximate, as in Unity: equal when the squared distance is below 1e-10.
        /// </summary>
        public static bool operator ==(Vector3 inA, Vector3 inB)
        {
            return (inA - inB).sqrMagnitude < 1e-5f * 1e-5f;
        }

        public static bool operator !=(Vector3 inA, Vector3 inB)
        {
            return !(inA == inB);
        }

        /// <summary>
        /// Exact, component by component, so a Vector3 works as a Dictionary key (0 and -0 match).
        /// </summary>
        public bool Equals(Vector3 inOther)
        {
            return x.Equals(inOther.x) && y.Equals(inOther.y) && z.Equals(inOther.z);
        }

        public override bool Equals(object inOther)
        {
            return inOther is Vector3 && Equals((Vector3)inOther);
        }

        public override int GetHashCode()
        {
            // Adding 0 turns -0 into 0, so both hash alike as they compare equal.
            return HashCode.Combine(x + 0f, y + 0f, z + 0f);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }
}
