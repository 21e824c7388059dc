// Stand-in for UnityEngine's AnimationClip (Unity engine), written for this project's scripts.
// Holds no curves, only a name and a length.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        private readonly float _Length;

        internal AnimationClip(string inName, float inLength)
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
