// Stand-in for UnityEngine's MonoBehaviour (Unity engine), written for this project's scripts.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_OnEnableCalled;
        internal int m_CreatedFrame;

        public Coroutine StartCoroutine(IEnumerator inRoutine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, inRoutine);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this);
        }

        // Calls the named method (any access) after inTime seconds.
        public void Invoke(string inMethodName, float inTime)
        {
            EngineLoop.s_Invokes.Add(new EngineLoop.InvokeCall { m_Owner = this, m_Method = inMethodName, m_Due = EngineLoop.s_Time + inTime });
        }

        public void CancelInvoke()
        {
            EngineLoop.CancelInvokes(this);
        }

        public static void print(object inMessage)
        {
            Debug.Log(inMessage);
        }
    }
}
