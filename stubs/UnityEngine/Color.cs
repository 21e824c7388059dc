// Stand-in for UnityEngine's Color (Unity engine), written for this project's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float inR, float inG, float inB, float inA)
        {
            r = inR;
            g = inG;
            b = inB;
            a = inA;
        }

        public Color(float inR, float inG, float inB)
        {
            r = inR;
            g = inG;
            b = inB;
            a = 1f;
        }

        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }

        /// <summary>
        /// Interpolates each channel with t clamped to [0, 1].
        /// </summary>
        public static Color Lerp(Color inA, Color inB, float inT)
        {
            inT = Mathf.Clamp01(inT);
            return new Color(inA.r + (inB.r - inA.r) * inT, inA.g + (inB.g - inA.g) * inT, inA.b + (inB.b - inA.b) * inT, inA.a + (inB.a - inA.a) * inT);
        }

        /// <summary>
        /// Approximate, as in Unity: equal when the squared difference is below 1e-10.
        /// </summary>
        public static bool operator ==(Color inA, Color inB)
        {
            float dr = inA.r - inB.r;
            float dg = inA.g - inB.g;
            float db = inA.b - inB.b;
            float da = inA.a - inB.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-5f * 1e-5f;
        }

        public static bool operator !=(Color inA, Color inB)
        {
            return !(inA == inB);
        }

        public bool Equals(Color inOther)
        {
            return r.Equals(inOther.r) && g.Equals(inOther.g) && b.Equals(inOther.b) && a.Equals(inOther.a);
        }

        public override bool Equals(object inOther)
        {
            return inOther is Color && Equals((Color)inOther);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(r + 0f, g + 0f, b + 0f, a + 0f);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }
}
