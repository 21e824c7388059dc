namespace TMPro
{
    /// <summary>
    /// Enumeration used to identify the units used for numerical values.
    /// </summary>
    public enum TagUnits
    {
        /// <summary>
        /// Pixels is the zero value, so an unset unit reads as pixels.
        /// </summary>
        Pixels,
        FontUnits,
        Percentage,
    }
}
