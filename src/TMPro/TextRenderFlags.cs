/*
 * Render flag values: DontRender is 0, and Render is 255, with all eight low bits set.
 */
namespace TMPro
{
    public enum TextRenderFlags
    {
        DontRender,
        Render = 255,
    }
}
