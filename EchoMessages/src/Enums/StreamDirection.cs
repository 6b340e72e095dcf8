/*
 * TO_RX is 0 and TO_TX is 1; BOTH follows as 2 and Stop as 3.
 */
namespace Echo.Messages.Enums
{
    public enum StreamDirection
    {
        TO_RX = 0,
        TO_TX = 1,
        BOTH,
        Stop
    }
}
