using UnityEngine;
using UnityEngine.UI;


namespace TMPro
{
    /// <summary>
    /// Common interface for text elements like TMP_Text and TMP_SubMesh
    /// </summary>
    public interface ITextElement
    {
        /// <summary>
        /// Lets TMP_Text and TMP_SubMesh be rebuilt and queried through one type.
        /// </summary>
        int GetInstanceID();

        Material sharedMaterial { get; }

        void Rebuild(CanvasUpdate update);
    }
}
