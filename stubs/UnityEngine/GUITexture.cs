// Stand-in for UnityEngine's GUITexture (Unity engine), written for this project's scripts.
namespace UnityEngine
{
    public sealed class GUITexture : Behaviour
    {
        [SerializeField] private Color _Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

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
