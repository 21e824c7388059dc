// Stand-in for UnityEngine's Animator (Unity engine), written for this project's scripts.
// Plays nothing; it keeps the parameters the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _Bools = new Dictionary<string, bool>();

        private readonly Dictionary<string, int> _Integers = new Dictionary<string, int>();

        public void SetBool(string inName, bool inValue)
        {
            _Bools[inName] = inValue;
        }

        /// <summary>
        /// A bool parameter, or whether a trigger of this name has been set.
        /// </summary>
        public bool GetBool(string inName)
        {
            bool value;
            return _Bools.TryGetValue(inName, out value) && value;
        }

        public void SetInteger(string inName, int inValue)
        {
            _Integers[inName] = inValue;
        }

        public int GetInteger(string inName)
        {
            int value;
            return _Integers.TryGetValue(inName, out value) ? value : 0;
        }

        /// <summary>
        /// Sets the trigger; with no state machine here it stays set.
        /// </summary>
        public void SetTrigger(string inName)
        {
            _Bools[inName] = true;
        }
    }
}
