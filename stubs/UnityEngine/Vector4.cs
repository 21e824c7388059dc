// Stand-in for UnityEngine's Vector4 (Unity engine), written for this project's scripts.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float inX, float inY, float inZ, float inW)
        {
            x = inX;
            y = inY;
            z = inZ;
            w = inW;
        }

        public static implicit operator Vector4(Vector3 inV)
        {
            return new Vector4(inV.x, inV.y, inV.z, 0f);
        }
    }
}
