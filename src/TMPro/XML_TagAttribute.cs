using System;


namespace TMPro
{
    /// <summary>
    /// Structure to hold Attribute Parameter
    /// </summary>
    public struct XML_TagAttribute
    {
        /// <summary>
        /// Name and value are held as hashes plus indices into the source text.
        /// </summary>
        public int nameHashCode;
        public TagType valueType;
        public int valueStartIndex;
        public int valueDecimalIndex;
        public int valueLength;
        public int valueHashCode;
    }
}
