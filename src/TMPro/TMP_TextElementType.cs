using UnityEngine;


namespace TMPro
{
    /// <summary>
    /// Enum to identify the type of text element a character is part of.
    /// </summary>
    public enum TMP_TextElementType
    {
        /// <summary>
        /// Character is the zero value, so a default element is a character.
        /// </summary>
        Character,
        Sprite,
    }
}
