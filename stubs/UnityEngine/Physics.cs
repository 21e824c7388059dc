// Stand-in for UnityEngine's Physics, Collider, BoxCollider, Ray, RaycastHit and LayerMask (Unity engine),
// written for this project's scripts. A collider is an axis-aligned unit box around its object's world
// position, scaled by the object's world scale.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        // Unity's default: every layer but "Ignore Raycast" (2).
        const int k_DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray inRay, out RaycastHit outHit)
        {
            return Raycast(inRay, out outHit, float.PositiveInfinity, k_DefaultRaycastLayers);
        }

        // Nearest hit among enabled colliders on active objects whose layer is in the mask.
        public static bool Raycast(Ray inRay, out RaycastHit outHit, float inMaxDistance, int inLayerMask)
        {
            outHit = default(RaycastHit);
            bool found = false;
            foreach (GameObject go in EngineLoop.s_Objects)
            {
                if (go.m_Destroyed || (inLayerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.m_Components)
                {
                    Collider collider = component as Collider;
                    RaycastHit hit;
                    // Collider.Raycast reports a hit at distance 0 when the origin is inside the
                    // box, so this returns that box. Unity's Physics.Raycast does not detect
                    // colliders that contain the ray's origin.
                    if (collider != null && collider.Raycast(inRay, out hit, inMaxDistance) && (!found || hit.distance < outHit.distance))
                    {
                        outHit = hit;
                        found = true;
                    }
                }
            }
            return found;
        }
    }

    public class Collider : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // Slab test against the box; a ray starting inside hits at distance 0.
        public bool Raycast(Ray inRay, out RaycastHit outHit, float inMaxDistance)
        {
            outHit = default(RaycastHit);
            if (!m_Enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            Vector3 centre = transform.position;
            Vector3 scale = transform.lossyScale;
            float[] origin = { inRay.origin.x, inRay.origin.y, inRay.origin.z };
            float[] direction = { inRay.direction.x, inRay.direction.y, inRay.direction.z };
            float[] min = { centre.x - 0.5f * Math.Abs(scale.x), centre.y - 0.5f * Math.Abs(scale.y), centre.z - 0.5f * Math.Abs(scale.z) };
            float[] max = { centre.x + 0.5f * Math.Abs(scale.x), centre.y + 0.5f * Math.Abs(scale.y), centre.z + 0.5f * Math.Abs(scale.z) };
            float near = 0f;
            float far = inMaxDistance;
            for (int axis = 0; axis < 3; ++axis)
            {
                if (Math.Abs(direction[axis]) < 1e-9f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / direction[axis];
                float t2 = (max[axis] - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                {
                    return false;
                }
            }
            outHit.collider = this;
            outHit.distance = near;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 inOrigin, Vector3 inDirection)
        {
            origin = inOrigin;
            direction = inDirection.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        /// <summary>
        /// Only int converts to LayerMask here. Unity also converts a LayerMask back to int
        /// implicitly, so with this stub a LayerMask passed to Raycast needs .value.
        /// </summary>
        public static implicit operator LayerMask(int inMask)
        {
            return new LayerMask { m_Mask = inMask };
        }
    }
}
