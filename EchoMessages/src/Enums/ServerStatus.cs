/*
 * Server lifecycle: NOT_RUNNING is 0, STARTING is 1 and STARTED is 2.
 */
namespace Echo.Messages.Enums
{
    public enum ServerStatus
    {
        NOT_RUNNING,
        STARTING,
        STARTED
    }
}
