/*
 * STREAMING is 0; STOPPED and LINK_DOWN follow as 1 and 2.
 */
namespace Echo.Messages.Enums
{
    public enum StreamState
    {
        STREAMING = 0,
        STOPPED,
        LINK_DOWN
    }
}
