// Stand-in for UnityEngine's Component and Behaviour (Unity engine), written for this project's scripts.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.m_Transform; }
        }

        internal override string GetName()
        {
            return m_GameObject.name;
        }

        internal override void SetName(string inName)
        {
            m_GameObject.name = inName;
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        // Toggling fires OnEnable/OnDisable on a MonoBehaviour.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                if (this is MonoBehaviour)
                {
                    EngineLoop.UpdateEnabled((MonoBehaviour)this);
                }
            }
        }
    }
}
