// Stand-in for UnityEngine's Light (Unity engine), written for this project's scripts.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        [SerializeField] private float _Intensity = 1f;

        public float intensity
        {
            get
            {
                return _Intensity;
            }
            set
            {
                _Intensity = value;
            }
        }
    }
}
