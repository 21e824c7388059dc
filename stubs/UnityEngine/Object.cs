// Stand-in for UnityEngine's Object (Unity engine), written for this project's scripts.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal int m_Id = ++s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyPending;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        /// <summary>
        /// This base getter returns the stored name even after the object is destroyed, while Unity
        /// throws a MissingReferenceException when a destroyed object's name is read.
        /// </summary>
        internal virtual string GetName()
        {
            return m_Name;
        }

        internal virtual void SetName(string inName)
        {
            m_Name = inName;
        }

        internal Object CopyAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_Id = ++s_NextId;
            copy.m_DestroyPending = false;
            return copy;
        }

        public int GetInstanceID()
        {
            return m_Id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Unity's fake null: a destroyed object compares equal to null.
        static bool IsNull(Object inObject)
        {
            return ReferenceEquals(inObject, null) || inObject.m_Destroyed;
        }

        public static implicit operator bool(Object inObject)
        {
            return !IsNull(inObject);
        }

        public static bool operator ==(Object inA, Object inB)
        {
            bool aNull = IsNull(inA);
            bool bNull = IsNull(inB);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(inA, inB);
        }

        public static bool operator !=(Object inA, Object inB)
        {
            return !(inA == inB);
        }

        public override bool Equals(object inOther)
        {
            // Here two different destroyed objects are unequal, though == calls them equal.
            // Unity's Equals uses the same fake-null comparison as ==, so it calls them equal.
            return ReferenceEquals(this, inOther) || (inOther == null && m_Destroyed);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public static T Instantiate<T>(T inOriginal) where T : Object
        {
            return (T)EngineLoop.Clone(inOriginal, null, false, false, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T inOriginal, Transform inParent) where T : Object
        {
            return (T)EngineLoop.Clone(inOriginal, inParent, true, false, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T inOriginal, Vector3 inPosition, Quaternion inRotation) where T : Object
        {
            return (T)EngineLoop.Clone(inOriginal, null, false, true, inPosition, inRotation);
        }

        public static T Instantiate<T>(T inOriginal, Vector3 inPosition, Quaternion inRotation, Transform inParent) where T : Object
        {
            return (T)EngineLoop.Clone(inOriginal, inParent, true, true, inPosition, inRotation);
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object inObject)
        {
            if (!IsNull(inObject) && !inObject.m_DestroyPending)
            {
                inObject.m_DestroyPending = true;
                EngineLoop.s_PendingDestroy.Add(inObject);
            }
        }

        public static void DontDestroyOnLoad(Object inObject)
        {
            GameObject go = inObject as GameObject;
            if (go == null && inObject is Component)
            {
                go = ((Component)inObject).gameObject;
            }
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_DontDestroyOnLoad = true;
        }

        // Active objects only; whether the component is enabled does not matter.
        public static T FindObjectOfType<T>() where T : Object
        {
            // The result is the first match in EngineLoop.s_Objects order, with an object coming
            // before its components; Unity makes no promise about which match it returns.
            T[] found = FindObjectsOfType<T>();
            return found.Length == 0 ? null : found[0];
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineLoop.s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    found.Add(go as T);
                }
                foreach (Component component in go.m_Components)
                {
                    if (component is T)
                    {
                        found.Add(component as T);
                    }
                }
            }
            return found.ToArray();
        }
    }
}
