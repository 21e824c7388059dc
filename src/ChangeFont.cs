/// <summary>
/// Singleton for the font so we dont need to do ctrl + x so many times
/// This right here is a PERFECT example of dependancy
/// </summary>
public class ChangeFont
{
    static ChangeFont _Instance = null;

    /// <summary>
    /// The instance is created on first access, and FontManager stays null until something assigns
    /// it.
    /// </summary>
    public static ChangeFont Instance
    {
        get
        {
            if(_Instance == null)
            {
                _Instance = new ChangeFont();
            }
            return _Instance;
        }
    }

    public FontManager FontManager { get; set; }
}
