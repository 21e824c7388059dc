namespace TMPro
{
    /// <summary>
    /// Enumeration containing Text Overflow options
    /// </summary>
    public enum TextOverflowModes
    {
        /// <summary>
        /// Overflow is the zero value, so it is the default mode.
        /// </summary>
        Overflow,
        Ellipsis,
        Masking,
        Truncate,
        ScrollRect,
        Page,
    }
}
