// Stand-in for UnityEngine's AudioLowPassFilter (Unity engine), written for this project's scripts.
namespace UnityEngine
{
    public sealed class AudioLowPassFilter : Behaviour
    {
        [SerializeField] private float _CutoffFrequency = 5000f;

        public float cutoffFrequency
        {
            get
            {
                return _CutoffFrequency;
            }
            set
            {
                _CutoffFrequency = value;
            }
        }
    }
}
