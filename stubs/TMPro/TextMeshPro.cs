// Stand-in for TextMesh Pro's TextMeshPro component (the 3D text of the TextMesh Pro package),
// written for this project's scripts. A plain state holder: it keeps the text, font and colour it
// is given and draws nothing. Only the members the game's scripts use.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        [SerializeField] private string _Text = string.Empty;

        [SerializeField] private TMP_FontAsset _Font;

        [SerializeField] private Color _Color = Color.white;

        public string text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
            }
        }

        public void SetText(string inText)
        {
            _Text = inText;
        }

        public TMP_FontAsset font
        {
            get
            {
                return _Font;
            }
            set
            {
                _Font = value;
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

        /// <summary>
        /// The text's Renderer (TextMesh Pro's own renderer property): the object's Renderer, a
        /// MeshRenderer added the first time if the object has none.
        /// </summary>
        public Renderer renderer
        {
            get
            {
                Renderer textRenderer = GetComponent<Renderer>();
                if (textRenderer == null)
                {
                    textRenderer = gameObject.AddComponent<MeshRenderer>();
                }
                return textRenderer;
            }
        }
    }
}
