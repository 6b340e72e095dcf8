/*
 * Scan codes 0 to 2, held as int, with NO_DATA at 0.
 */
namespace Echo.Messages.Enums
{
    public enum ScanInformation : int
    {
        NO_DATA     = 0,
        OVERSCAN    = 1,
        UNDERSCAN   = 2

    }
}
