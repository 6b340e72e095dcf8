/*
 * Response with no fields of its own and a single constructor that forwards status, request ID and
 * error.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Redundancy.Responses
{
    public class SyncDataPushResponse :Response
    {
        
        public SyncDataPushResponse(Statuses status,
                                    int? request_id,
                                    ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
