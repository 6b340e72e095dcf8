/*
 * Scan mode: PROGRESSIVE is 0 and INTERLACED is 1.
 */
namespace Echo.Messages.Enums
{
    public enum ScanMode : int
    {
        PROGRESSIVE = 0,
        INTERLACED = 1
    }
}
