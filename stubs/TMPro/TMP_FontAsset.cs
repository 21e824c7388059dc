// Stand-in for TextMesh Pro's TMP_FontAsset (the font asset of the TextMesh Pro package), written
// for this project's scripts. Only the type is used: fonts are assigned, never read.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
    }
}
