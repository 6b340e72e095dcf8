/*
 * Pairs an ID with a ShutdownReason. ShutdownEnvironmentRequest and ShutdownRequest have the same
 * two fields, so only the type name sets them apart.
 */
using Echo.Messages.Interprocess.Enums;


namespace Echo.Messages.Interprocess.Requests
{
    public class RebootEnvironmentRequest
    {

        public string ID;
        public ShutdownReason ShutdownReason;

        public RebootEnvironmentRequest(string id, ShutdownReason shutdownReason)
        {
            ID = id;
            ShutdownReason = shutdownReason;
        }

    }
}
