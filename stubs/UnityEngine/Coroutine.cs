// Stand-in for UnityEngine's coroutine types (Unity engine): YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame, written for this project's scripts.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Operation, Child }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_ResumeFrame;
        internal double m_ResumeTime;
        internal AsyncOperation m_Operation;
        internal Coroutine m_Child;

        internal Coroutine(MonoBehaviour inOwner, IEnumerator inRoutine)
        {
            m_Owner = inOwner;
            m_Routine = inRoutine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float inSeconds)
        {
            m_Seconds = inSeconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
