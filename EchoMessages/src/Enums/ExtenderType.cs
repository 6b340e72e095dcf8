/*
 * Extender end: LOCAL is 0 and REMOTE is 1.
 */
namespace Echo.Messages.Enums
{
    public enum ExtenderType
    {
        LOCAL = 0,
        REMOTE = 1
    }
}
