// Stand-in for UnityEngine's AudioClip (Unity engine), written for this project's scripts.
// Holds no sound, only a name and a length.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private readonly float _Length;

        internal AudioClip(string inName, float inLength)
        {
            name = inName;
            _Length = inLength;
        }

        /// <summary>
        /// Length in seconds.
        /// </summary>
        public float length
        {
            get
            {
                return _Length;
            }
        }
    }
}
