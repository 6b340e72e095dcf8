/*
 * An ID plus a ShutdownReason, the same shape as RebootEnvironmentRequest and ShutdownRequest. The
 * constructor copies both as given.
 */
using Echo.Messages.Interprocess.Enums;


namespace Echo.Messages.Interprocess.Requests
{
    public class ShutdownEnvironmentRequest
    {

        public string ID;
        public ShutdownReason ShutdownReason;

        public ShutdownEnvironmentRequest(string id, ShutdownReason shutdownReason)
        {
            ID = id;
            ShutdownReason = shutdownReason;
        }

    }
}
