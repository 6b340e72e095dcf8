/*
 * Carries no data: the request has no fields and its constructor sets nothing.
 */
namespace Echo.Messages.Tags.Requests
{
    public class GetAllRequest
    {

        public GetAllRequest()
        {
        }
    }
}
