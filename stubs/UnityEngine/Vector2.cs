// Stand-in for UnityEngine's Vector2 (Unity engine), written for this project's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x;
        public float y;

        public Vector2(float inX, float inY)
        {
            x = inX;
            y = inY;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }

        public float magnitude
        {
            get
            {
                return (float)Math.Sqrt(x * x + y * y);
            }
        }

        public static Vector2 operator -(Vector2 inA, Vector2 inB)
        {
            return new Vector2(inA.x - inB.x, inA.y - inB.y);
        }

        /// <summary>
        /// Approximate, as in Unity: equal when the squared distance is below 1e-10.
        /// </summary>
        public static bool operator ==(Vector2 inA, Vector2 inB)
        {
            float dx = inA.x - inB.x;
            float dy = inA.y - inB.y;
            return dx * dx + dy * dy < 1e-5f * 1e-5f;
        }

        public static bool operator !=(Vector2 inA, Vector2 inB)
        {
            return !(inA == inB);
        }

        public bool Equals(Vector2 inOther)
        {
            return x.Equals(inOther.x) && y.Equals(inOther.y);
        }

        public override bool Equals(object inOther)
        {
            return inOther is Vector2 && Equals((Vector2)inOther);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x + 0f, y + 0f);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
        }
    }
}
