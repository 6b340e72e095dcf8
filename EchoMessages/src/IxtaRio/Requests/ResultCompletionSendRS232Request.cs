/*
 * Request subtype that only forwards its request id and response type to ResultCompletionRequest.
 */
using Echo.Messages.Requests;

namespace Echo.Messages.IxtaRio.Requests
{
    public class ResultCompletionSendRS232Request : Echo.Messages.Requests.ResultCompletionRequest
    {
        public ResultCompletionSendRS232Request(int request_id, string responseType) :
            base(request_id, responseType) { }
    }
}
