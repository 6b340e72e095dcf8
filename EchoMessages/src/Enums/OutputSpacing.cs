/*
 * Spacing between outputs: NONE is 0, BEZEL_COMPENSATION is 1 and OVERLAP_SCREEN is 2.
 */
namespace Echo.Messages.Enums
{
    public enum OutputSpacing
    {
        NONE,
        BEZEL_COMPENSATION,
        OVERLAP_SCREEN
    }
}
