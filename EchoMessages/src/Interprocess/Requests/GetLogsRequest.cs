/*
 * No fields; the type name alone identifies the request.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class GetLogsRequest
    {

        public GetLogsRequest()
        {
        }

    }
}
