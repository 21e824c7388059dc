// Stand-in for UnityEngine's GameObject (Unity engine), written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal readonly Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        internal bool m_IsAsset;

        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when it is given a tag not
        /// defined in the tag manager.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string inName)
        {
            m_Name = inName;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineLoop.s_Objects.Add(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
            }
        }

        // Fires Awake (first activation), OnEnable and OnDisable for the object and its children.
        public void SetActive(bool inValue)
        {
            if (m_ActiveSelf == inValue)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = inValue;
            if (wasActive != activeInHierarchy)
            {
                EngineLoop.RefreshActive(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type inType)
        {
            Component component = AddComponentRaw(inType);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && activeInHierarchy && !m_IsAsset)
            {
                behaviour.m_Awoken = true;
                EngineLoop.Send(behaviour, "Awake");
                EngineLoop.UpdateEnabled(behaviour);
            }
            return component;
        }

        internal Component AddComponentRaw(Type inType)
        {
            Component component = (Component)Activator.CreateInstance(inType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                behaviour.m_CreatedFrame = EngineLoop.s_Frame;
                if (!m_IsAsset)
                {
                    EngineLoop.s_Behaviours.Add(behaviour);
                }
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type inType)
        {
            foreach (Component component in m_Components)
            {
                if (inType.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public Component GetComponent(string inTypeName)
        {
            foreach (Component component in m_Components)
            {
                if (component.GetType().Name == inTypeName)
                {
                    return component;
                }
            }
            return null;
        }

        // Depth first, this object included; only objects active in the hierarchy.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                found = child.m_GameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // This object and its parents; only objects active in the hierarchy.
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (t.m_GameObject.activeInHierarchy)
                {
                    T found = t.m_GameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        // Active objects only.
        public static GameObject Find(string inName)
        {
            // Only exact names match here; Unity also reads a name containing '/' as a path
            // through the hierarchy.
            foreach (GameObject go in EngineLoop.s_Objects)
            {
                if (!go.m_Destroyed && go.m_Name == inName && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string inTag)
        {
            foreach (GameObject go in EngineLoop.s_Objects)
            {
                if (!go.m_Destroyed && go.tag == inTag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
