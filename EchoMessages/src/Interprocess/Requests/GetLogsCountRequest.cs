/*
 * Request type with no fields; it carries no parameters.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class GetLogsCountRequest
    {
        public GetLogsCountRequest() { }        
    }
}
