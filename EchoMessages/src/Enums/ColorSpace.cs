/*
 * Colour space codes with explicit values, so member order does not affect them.
 */
namespace Echo.Messages.Enums
{
    public enum ColorSpace
    {
        // 0 -> RGB
        // 1 -> YCBCR 444
        // 2 -> YCBCR 422
        // 3 -> YCBCR 420
        RGB = 0,
        YCBCR_444 = 1,
        YCBCR_422 = 2,
        YCBCR_420 = 3
    };
}
