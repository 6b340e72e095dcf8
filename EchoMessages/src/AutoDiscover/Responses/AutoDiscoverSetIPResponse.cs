/*
 * AutoDiscoverResponse subtype. Without arguments it starts in PROCESSING with an empty Result,
 * and otherwise it passes its arguments straight through.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.AutoDiscover.Responses
{
    public class AutoDiscoverSetIPResponse : AutoDiscoverResponse
    {
        public AutoDiscoverSetIPResponse() : base(Statuses.PROCESSING, null, new Result(), null)
        {

        }

        public AutoDiscoverSetIPResponse(Statuses status, int? request_id, Result result, ResponseError error) : base(status, request_id, result, error)
        {

        }
    }
}
