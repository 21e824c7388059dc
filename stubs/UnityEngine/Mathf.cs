// Stand-in for UnityEngine's Mathf (Unity engine), written for this project's scripts.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;

        public static float Abs(float inValue)
        {
            return Math.Abs(inValue);
        }

        public static float Cos(float inRadians)
        {
            return (float)Math.Cos(inRadians);
        }

        public static float Sin(float inRadians)
        {
            return (float)Math.Sin(inRadians);
        }

        /// <summary>
        /// Interpolates with t clamped to [0, 1].
        /// </summary>
        public static float Lerp(float inA, float inB, float inT)
        {
            return inA + (inB - inA) * Clamp01(inT);
        }

        public static float Clamp(float inValue, float inMin, float inMax)
        {
            if (inValue < inMin)
            {
                return inMin;
            }
            if (inValue > inMax)
            {
                return inMax;
            }
            return inValue;
        }

        public static float Clamp01(float inValue)
        {
            return Clamp(inValue, 0f, 1f);
        }

        public static float Max(float inA, float inB)
        {
            return inA > inB ? inA : inB;
        }

        public static float Min(float inA, float inB)
        {
            return inA < inB ? inA : inB;
        }

        /// <summary>
        /// Wraps t into [0, length).
        /// </summary>
        public static float Repeat(float inT, float inLength)
        {
            return Clamp(inT - (float)Math.Floor(inT / inLength) * inLength, 0f, inLength);
        }

        /// <summary>
        /// Goes from 0 up to length and back down, over and over, as t grows.
        /// </summary>
        public static float PingPong(float inT, float inLength)
        {
            inT = Repeat(inT, inLength * 2f);
            return inLength - Math.Abs(inT - inLength);
        }

        /// <summary>
        /// Rounds to the nearest whole number; halves go to the even one, as in Unity.
        /// </summary>
        public static float Round(float inValue)
        {
            return (float)Math.Round(inValue);
        }

        public static int RoundToInt(float inValue)
        {
            return (int)Math.Round(inValue);
        }

        /// <summary>
        /// 1 for zero or more, -1 below zero (Unity's Sign(0) is 1).
        /// </summary>
        public static float Sign(float inValue)
        {
            return inValue >= 0f ? 1f : -1f;
        }
    }
}
