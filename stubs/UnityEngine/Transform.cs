// Stand-in for UnityEngine's Transform (Unity engine), written for this project's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Mul(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0f, 0f, 1f); }
        }

        public Vector3 TransformPoint(Vector3 inPoint)
        {
            Vector3 local = m_LocalPosition + m_LocalRotation * Mul(m_LocalScale, inPoint);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 inPoint)
        {
            Vector3 local = m_Parent == null ? inPoint : m_Parent.InverseTransformPoint(inPoint);
            return Div(Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition), m_LocalScale);
        }

        // Setting the parent keeps the world pose, as SetParent(inParent) does.
        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform inParent)
        {
            SetParent(inParent, true);
        }

        public void SetParent(Transform inParent, bool inWorldPositionStays)
        {
            if (ReferenceEquals(inParent, m_Parent))
            {
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = m_GameObject.activeInHierarchy;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = inParent;
            if (inParent != null)
            {
                inParent.m_Children.Add(this);
            }
            if (inWorldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = m_Parent == null ? worldScale : Div(worldScale, m_Parent.lossyScale);
            }
            if (wasActive != m_GameObject.activeInHierarchy)
            {
                EngineLoop.RefreshActive(m_GameObject);
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int inIndex)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException in this stub,
            // whereas Unity throws a UnityException reporting that the transform child is out of
            // bounds.
            return m_Children[inIndex];
        }

        // Direct children by name; "a/b" walks a path.
        public Transform Find(string inName)
        {
            Transform current = this;
            foreach (string part in inName.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.m_GameObject.m_Name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void LookAt(Transform inTarget)
        {
            LookAt(inTarget.position);
        }

        public void LookAt(Vector3 inWorldPosition)
        {
            Vector3 direction = inWorldPosition - position;
            if (direction.magnitude > 1e-6f)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        public void Rotate(Vector3 inEulers)
        {
            Rotate(inEulers, Space.Self);
        }

        public void Rotate(Vector3 inEulers, Space inRelativeTo)
        {
            Quaternion turn = Quaternion.Euler(inEulers);
            if (inRelativeTo == Space.Self)
            {
                m_LocalRotation = m_LocalRotation * turn;
            }
            else
            {
                rotation = turn * rotation;
            }
        }

        public void Rotate(Vector3 inAxis, float inAngle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(inAngle, inAxis);
        }

        public void Rotate(float inX, float inY, float inZ)
        {
            Rotate(new Vector3(inX, inY, inZ), Space.Self);
        }

        public void Rotate(float inX, float inY, float inZ, Space inRelativeTo)
        {
            Rotate(new Vector3(inX, inY, inZ), inRelativeTo);
        }

        static Vector3 Mul(Vector3 inA, Vector3 inB)
        {
            return new Vector3(inA.x * inB.x, inA.y * inB.y, inA.z * inB.z);
        }

        static Vector3 Div(Vector3 inA, Vector3 inB)
        {
            return new Vector3(inB.x == 0f ? 0f : inA.x / inB.x, inB.y == 0f ? 0f : inA.y / inB.y, inB.z == 0f ? 0f : inA.z / inB.z);
        }
    }
}
