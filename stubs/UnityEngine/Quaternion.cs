// Stand-in for UnityEngine's Quaternion (Unity engine), written for this project's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Rotation as a unit quaternion. Euler angles follow Unity's convention: degrees, applied
    /// about Z, then X, then Y (so Euler(x, y, z) = Y * X * Z).
    /// </summary>
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float inX, float inY, float inZ, float inW)
        {
            x = inX;
            y = inY;
            z = inZ;
            w = inW;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion Euler(float inX, float inY, float inZ)
        {
            double hx = inX * Math.PI / 360.0;
            double hy = inY * Math.PI / 360.0;
            double hz = inZ * Math.PI / 360.0;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            // Y * X * Z, written out.
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 inEuler)
        {
            return Euler(inEuler.x, inEuler.y, inEuler.z);
        }

        /// <summary>
        /// Decomposed as Unity does: x in [-90, 90] before wrapping, y and z from the rest; each
        /// angle wrapped into [0, 360). A tiny negative angle (float noise) reads as 0, not 359.99.
        /// In gimbal lock (x = +-90) z is 0 and y carries the whole turn.
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                double qx = x, qy = y, qz = z, qw = w;
                double norm = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
                if (norm < 1e-12)
                {
                    return Vector3.zero;
                }
                qx /= norm;
                qy /= norm;
                qz /= norm;
                qw /= norm;

                double m02 = 2.0 * (qx * qz + qw * qy);
                double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);
                double m12 = 2.0 * (qy * qz - qw * qx);
                double m10 = 2.0 * (qx * qy + qw * qz);
                double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
                double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
                double m20 = 2.0 * (qx * qz - qw * qy);

                double sinX = Math.Max(-1.0, Math.Min(1.0, -m12));
                double ax = Math.Asin(sinX);
                double ay;
                double az;
                if (Math.Abs(sinX) < 0.999999)
                {
                    ay = Math.Atan2(m02, m22);
                    az = Math.Atan2(m10, m11);
                }
                else
                {
                    ay = Math.Atan2(-m20, m00);
                    az = 0.0;
                }
                return new Vector3(WrapDegrees(ax), WrapDegrees(ay), WrapDegrees(az));
            }
            set
            {
                this = Euler(value);
            }
        }

        private static float WrapDegrees(double inRadians)
        {
            // Adding 0 turns -0 into 0.
            double degrees = inRadians * (180.0 / Math.PI) + 0.0;
            degrees %= 360.0;
            if (degrees < 0.0)
            {
                degrees += 360.0;
            }
            float result = (float)degrees;
            if (result > 359.995f)
            {
                result = 0f;
            }
            return result;
        }

        public static Quaternion AngleAxis(float inAngle, Vector3 inAxis)
        {
            Vector3 axis = inAxis.normalized;
            if (axis.sqrMagnitude == 0f)
            {
                return identity;
            }
            double half = inAngle * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion inRotation)
        {
            float lengthSq = Dot(inRotation, inRotation);
            if (lengthSq == 0f)
            {
                return inRotation;
            }
            return new Quaternion(-inRotation.x / lengthSq, -inRotation.y / lengthSq, -inRotation.z / lengthSq, inRotation.w / lengthSq);
        }

        public static Quaternion FromToRotation(Vector3 inFrom, Vector3 inTo)
        {
            Vector3 from = inFrom.normalized;
            Vector3 to = inTo.normalized;
            if (from.sqrMagnitude == 0f || to.sqrMagnitude == 0f)
            {
                return identity;
            }
            float d = Vector3.Dot(from, to);
            if (d >= 1f - 1e-6f)
            {
                return identity;
            }
            if (d <= -1f + 1e-6f)
            {
                // Half turn about any axis at right angles to the start.
                Vector3 axis = Vector3.Cross(Vector3.right, from);
                if (axis.sqrMagnitude < 1e-6f)
                {
                    axis = Vector3.Cross(Vector3.up, from);
                }
                return AngleAxis(180f, axis);
            }
            Vector3 c = Vector3.Cross(from, to);
            return Normalised(new Quaternion(c.x, c.y, c.z, 1f + d));
        }

        public static Quaternion LookRotation(Vector3 inForward)
        {
            return LookRotation(inForward, Vector3.up);
        }

        /// <summary>
        /// Rotation whose forward (z) axis points along inForward and whose up (y) axis leans to inUp.
        /// </summary>
        public static Quaternion LookRotation(Vector3 inForward, Vector3 inUp)
        {
            Vector3 f = inForward.normalized;
            // A zero forward gives identity here with no message, while Unity logs a message that
            // the look rotation viewing vector is zero.
            if (f.sqrMagnitude == 0f)
            {
                return identity;
            }
            Vector3 r = Vector3.Cross(inUp, f);
            if (r.sqrMagnitude < 1e-12f)
            {
                // Up is parallel to forward: any roll will do.
                return FromToRotation(Vector3.forward, f);
            }
            r = r.normalized;
            Vector3 u = Vector3.Cross(f, r);
            return FromBasis(r, u, f);
        }

        // Rotation from a matrix whose columns are the rotated right, up and forward axes.
        private static Quaternion FromBasis(Vector3 inRight, Vector3 inUp, Vector3 inForward)
        {
            double m00 = inRight.x, m01 = inUp.x, m02 = inForward.x;
            double m10 = inRight.y, m11 = inUp.y, m12 = inForward.y;
            double m20 = inRight.z, m21 = inUp.z, m22 = inForward.z;
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0.0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s;
                qx = 0.25 * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25 * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25 * s;
            }
            return Normalised(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
        }

        /// <summary>
        /// Spherical interpolation along the shorter arc; t is clamped to [0, 1].
        /// </summary>
        public static Quaternion Slerp(Quaternion inA, Quaternion inB, float inT)
        {
            double t = Mathf.Clamp01(inT);
            double cos = (double)inA.x * inB.x + (double)inA.y * inB.y + (double)inA.z * inB.z + (double)inA.w * inB.w;
            double sign = 1.0;
            if (cos < 0.0)
            {
                cos = -cos;
                sign = -1.0;
            }
            double wa;
            double wb;
            if (cos > 0.9995)
            {
                wa = 1.0 - t;
                wb = t;
            }
            else
            {
                double angle = Math.Acos(cos);
                double sin = Math.Sin(angle);
                wa = Math.Sin((1.0 - t) * angle) / sin;
                wb = Math.Sin(t * angle) / sin;
            }
            wb *= sign;
            return Normalised(new Quaternion(
                (float)(wa * inA.x + wb * inB.x),
                (float)(wa * inA.y + wb * inB.y),
                (float)(wa * inA.z + wb * inB.z),
                (float)(wa * inA.w + wb * inB.w)));
        }

        /// <summary>
        /// Angle in degrees between two rotations.
        /// </summary>
        public static float Angle(Quaternion inA, Quaternion inB)
        {
            float dot = Math.Min(Math.Abs(Dot(inA, inB)), 1f);
            if (dot > 1f - 1e-6f)
            {
                return 0f;
            }
            return (float)(Math.Acos(dot) * 2.0 * (180.0 / Math.PI));
        }

        /// <summary>
        /// Unity makes this public as Quaternion.Dot, but it is private here, so scripts cannot
        /// call it with this stub.
        /// </summary>
        private static float Dot(Quaternion inA, Quaternion inB)
        {
            return inA.x * inB.x + inA.y * inB.y + inA.z * inB.z + inA.w * inB.w;
        }

        private static Quaternion Normalised(Quaternion inQ)
        {
            float length = (float)Math.Sqrt(Dot(inQ, inQ));
            if (length < 1e-12f)
            {
                return identity;
            }
            return new Quaternion(inQ.x / length, inQ.y / length, inQ.z / length, inQ.w / length);
        }

        /// <summary>
        /// Combined rotation: inB first, then inA.
        /// </summary>
        public static Quaternion operator *(Quaternion inA, Quaternion inB)
        {
            return new Quaternion(
                inA.w * inB.x + inA.x * inB.w + inA.y * inB.z - inA.z * inB.y,
                inA.w * inB.y + inA.y * inB.w + inA.z * inB.x - inA.x * inB.z,
                inA.w * inB.z + inA.z * inB.w + inA.x * inB.y - inA.y * inB.x,
                inA.w * inB.w - inA.x * inB.x - inA.y * inB.y - inA.z * inB.z);
        }

        public static Vector3 operator *(Quaternion inRotation, Vector3 inPoint)
        {
            // v + 2w(q x v) + 2q x (q x v)
            Vector3 q = new Vector3(inRotation.x, inRotation.y, inRotation.z);
            Vector3 t = 2f * Vector3.Cross(q, inPoint);
            return inPoint + inRotation.w * t + Vector3.Cross(q, t);
        }

        /// <summary>
        /// Approximate, as in Unity: the same rotation when their dot product is nearly 1.
        /// </summary>
        public static bool operator ==(Quaternion inA, Quaternion inB)
        {
            return Dot(inA, inB) > 1f - 1e-6f;
        }

        public static bool operator !=(Quaternion inA, Quaternion inB)
        {
            return !(inA == inB);
        }

        public bool Equals(Quaternion inOther)
        {
            return x.Equals(inOther.x) && y.Equals(inOther.y) && z.Equals(inOther.z) && w.Equals(inOther.w);
        }

        public override bool Equals(object inOther)
        {
            return inOther is Quaternion && Equals((Quaternion)inOther);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x + 0f, y + 0f, z + 0f, w + 0f);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }
    }
}
