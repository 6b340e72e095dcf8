/*
 * Parity setting: NONE is 0, ODD is 1 and EVEN is 2.
 */
namespace Echo.Messages.Enums
{
    public enum Parity
    {
        NONE,
        ODD,
        EVEN
    }
}
