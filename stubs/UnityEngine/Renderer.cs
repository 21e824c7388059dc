// Stand-in for UnityEngine's Renderer, MeshRenderer and SpriteRenderer (Unity engine), written
// for this project's scripts. Plain state holders; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool _Enabled = true;

        [SerializeField] private Material _Material;

        /// <summary>
        /// Whether _Material is this renderer's own copy (made on the first read of material).
        /// Not serialized: a copied object shares the material until it reads its own.
        /// </summary>
        private bool _OwnsMaterial;

        public bool enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                _Enabled = value;
            }
        }

        /// <summary>
        /// This renderer's own material: the first read makes a copy of the shared material (or a
        /// new blank one), as Unity does, so changes to it touch no other renderer.
        /// Assigning a material shares it until the next read copies it again.
        /// </summary>
        public Material material
        {
            get
            {
                if (!_OwnsMaterial || _Material == null)
                {
                    if (_Material != null)
                    {
                        Material instance = new Material(_Material);
                        instance.name = _Material.name + " (Instance)";
                        _Material = instance;
                    }
                    else
                    {
                        _Material = new Material();
                    }
                    _OwnsMaterial = true;
                }
                return _Material;
            }
            set
            {
                _Material = value;
                _OwnsMaterial = false;
            }
        }

        /// <summary>
        /// The material as assigned, without making a copy.
        /// </summary>
        public Material sharedMaterial
        {
            get
            {
                return _Material;
            }
            set
            {
                _Material = value;
                _OwnsMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Color _Color = Color.white;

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
