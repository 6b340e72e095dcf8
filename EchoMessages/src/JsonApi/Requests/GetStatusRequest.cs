/*
 * No fields; the type name alone identifies the request.
 */
namespace Echo.Messages.JsonApi.Requests
{
    public class GetStatusRequest
    {

        public GetStatusRequest()
        {
        }

    }
}
