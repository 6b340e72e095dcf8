/*
 * Derives from Response rather than AutoDiscoverResponse, so it carries no Result. The
 * parameterless constructor starts in PROCESSING, and the other forwards status, request id and
 * error.
 */
using Echo.Messages.AutoDiscover.Responses;
using Echo.Messages.Responses;

namespace Echo.Messages.AutoDiscover.Responses
{
    public class AutoDiscoverSetIndividualIPResponse : Response
    {
        public AutoDiscoverSetIndividualIPResponse() : base(Statuses.PROCESSING)
        {
        }

        public AutoDiscoverSetIndividualIPResponse(Statuses status, int? request_id, ResponseError error) :
            base(status, request_id, error) { }
    }
}
