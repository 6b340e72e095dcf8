/*
 * CONTROLLER_REQUEST is 0; USER_99 and UNEXPECTED follow as 1 and 2.
 */
namespace Echo.Messages.Interprocess.Enums
{
    public enum ShutdownReason
    {
        CONTROLLER_REQUEST = 0,
        USER_99,
        UNEXPECTED
    }
}
