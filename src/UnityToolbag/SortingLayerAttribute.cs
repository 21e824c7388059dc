using UnityEngine;

namespace UnityToolbag
{
    /// <summary>
    /// Attribute to make a SortingLayerExposed variable a dropdown.
    /// </summary>
    public class SortingLayerAttribute : PropertyAttribute
    {

    }
}
