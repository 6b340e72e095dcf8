/*
 * Colour depth whose int value is the bit count, so (int)TENBITS is 10. Each Description attribute
 * holds display text.
 */
using System.ComponentModel;

namespace Echo.Messages.Enums
{
    public enum BitPerPixel : int
    {
        [Description("8 BITS")]
        EIGHTBITS = 8,
        [Description("10 BITS")]
        TENBITS = 10,
        [Description("12 BITS")]
        TWELVEBITS = 12
    }
}
