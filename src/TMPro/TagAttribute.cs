using System;


namespace TMPro
{
    /// <summary>
    /// Structure to hold Attribute Parameter
    /// </summary>
    public struct TagAttribute
    {
        /// <summary>
        /// Start index and length locate the attribute in the text; hashCode identifies it.
        /// </summary>
        public int startIndex;
        public int length;
        public int hashCode;
    }
}
