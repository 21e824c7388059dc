namespace TMPro
{
    /// <summary>
    /// Mapping options used to mapping those <see cref="TMP_SpriteAsset">texture sprites</see> to <see cref="TMP_Text"/> objects.
    /// </summary>
    public enum TextureMappingOptions
    {
        /// <summary>
        /// Character is the zero value, so it is the default mapping.
        /// </summary>
        Character,
        Line,
        Paragraph,
        MatchAspect,
    }
}
