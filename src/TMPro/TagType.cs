namespace TMPro
{
    /// <summary>
    /// Enumeration to identify the type of tag found in text.
    /// </summary>
    public enum TagType
    {
        /// <summary>
        /// Values 1, 2 and 4 are distinct bits, so they can be combined.
        /// </summary>
        None = 0,
        NumericalValue = 1,
        StringValue = 2,
        ColorValue = 4,
    }
}
