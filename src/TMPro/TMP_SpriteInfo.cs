/*
 * Holds a sprite index together with its associated character and vertex indices.
 */
namespace TMPro
{
    public struct TMP_SpriteInfo
    {
        public int spriteIndex;
        public int characterIndex;
        public int vertexIndex;
    }
}
