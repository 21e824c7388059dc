using UnityEngine;

namespace UnityToolbag
{
    /// <summary>
    /// Component to expose a sorting layer to the inspector.
    /// </summary>
    [AddComponentMenu("UnityToolbag/Sorting Layer Exposed")]
    public class SortingLayerExposed : MonoBehaviour
    {

    }
}
