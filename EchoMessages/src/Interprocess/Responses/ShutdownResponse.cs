/*
 * Adds an ID string that both constructors set to empty rather than null, so any real ID is
 * assigned afterwards. The base part starts at PROCESSING when built without arguments.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class ShutdownResponse : Response
    {

        public string ID;

        public ShutdownResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            ID = string.Empty;
        }


        public ShutdownResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
            ID = string.Empty;
        }
    }
}
