/*
 * Request subtype with no members of its own. It passes the request id and response type straight
 * to ResultCompletionRequest.
 */
using Echo.Messages.Requests;

namespace Echo.Messages.IxtaRio.Requests
{
    public class ResultCompletionSendInfraredRequest : Echo.Messages.Requests.ResultCompletionRequest
    {
        public ResultCompletionSendInfraredRequest(int request_id, string responseType) :
            base(request_id, responseType) { }
    }
}
