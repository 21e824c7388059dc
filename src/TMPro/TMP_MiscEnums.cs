/*
 * Small TMPro enums for caret side, distance-transform event stage, masking offset unit, and mask
 * mode numbered off 0, hard 1, soft 2.
 */
namespace TMPro
{
    public enum CaretPosition
    {
        None,
        Left,
        Right,
    }


    public enum Compute_DistanceTransform_EventTypes
    {
        Processing,
        Completed,
    }

    public enum MaskingOffsetMode
    {
        Percentage,
        Pixel,
    }


    public enum MaskingTypes
    {
        MaskOff = 0,
        MaskHard = 1,
        MaskSoft = 2,
    }
}
