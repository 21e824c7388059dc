// Stand-in for UnityEngine's Material (Unity engine), written for this project's scripts.
// A plain holder of named shader properties; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> _Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> _Vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Vector2> _TextureOffsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> _TextureScales = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        /// <summary>
        /// A copy of another material, with its name and property values.
        /// </summary>
        public Material(Material inSource)
        {
            name = inSource.name;
            _Colors = new Dictionary<string, Color>(inSource._Colors);
            _Floats = new Dictionary<string, float>(inSource._Floats);
            _Vectors = new Dictionary<string, Vector4>(inSource._Vectors);
            _TextureOffsets = new Dictionary<string, Vector2>(inSource._TextureOffsets);
            _TextureScales = new Dictionary<string, Vector2>(inSource._TextureScales);
        }

        /// <summary>
        /// The "_Color" property.
        /// </summary>
        public Color color
        {
            get
            {
                return GetColor("_Color");
            }
            set
            {
                SetColor("_Color", value);
            }
        }

        /// <summary>
        /// The "_MainTex" tiling.
        /// </summary>
        public Vector2 mainTextureScale
        {
            get
            {
                Vector2 scale;
                return _TextureScales.TryGetValue("_MainTex", out scale) ? scale : Vector2.one;
            }
            set
            {
                _TextureScales["_MainTex"] = value;
            }
        }

        public void SetColor(string inName, Color inValue)
        {
            _Colors[inName] = inValue;
        }

        /// <summary>
        /// The colour set under this name, or white if none was.
        /// </summary>
        public Color GetColor(string inName)
        {
            Color value;
            return _Colors.TryGetValue(inName, out value) ? value : Color.white;
        }

        public void SetFloat(string inName, float inValue)
        {
            _Floats[inName] = inValue;
        }

        /// <summary>
        /// The float set under this name, or 0 if none was.
        /// </summary>
        public float GetFloat(string inName)
        {
            float value;
            return _Floats.TryGetValue(inName, out value) ? value : 0f;
        }

        public void SetVector(string inName, Vector4 inValue)
        {
            _Vectors[inName] = inValue;
        }

        public void SetTextureOffset(string inName, Vector2 inOffset)
        {
            _TextureOffsets[inName] = inOffset;
        }

        public Vector2 GetTextureOffset(string inName)
        {
            Vector2 value;
            return _TextureOffsets.TryGetValue(inName, out value) ? value : Vector2.zero;
        }
    }
}
