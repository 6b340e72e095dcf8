/*
 * Carries a single ID string, matching HeartbeatRequestArgs field for field.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class HeartbeatRequest
    {

        public string ID;

        public HeartbeatRequest(string id)
        {
            ID = id;
        }

    }
}
