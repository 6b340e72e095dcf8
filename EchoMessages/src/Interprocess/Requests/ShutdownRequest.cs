/*
 * Same ID and ShutdownReason pair as ShutdownEnvironmentRequest. ShutdownResponse has an ID field
 * too, but its constructors leave it empty.
 */
using Echo.Messages.Interprocess.Enums;


namespace Echo.Messages.Interprocess.Requests
{
    public class ShutdownRequest
    {

        public string ID;
        public ShutdownReason ShutdownReason;

        public ShutdownRequest(string id, ShutdownReason shutdownReason)
        {
            ID = id;
            ShutdownReason = shutdownReason;
        }

    }
}
