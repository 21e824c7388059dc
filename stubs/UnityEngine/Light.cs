// Stand-in for UnityEngine's Light (Unity engine), written for this project's scripts.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        [SerializeField] private float _Intensity = 1f;

        [SerializeField] private Color _Color = Color.white;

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

        public Color color
        {
            get
            {
                return _Color;
            }
            set
            {
                _Color = value;
            }
        }
    }
}
