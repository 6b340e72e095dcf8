/*
 * Request with no data; base() calls the parameterless object constructor.
 */
namespace Echo.Messages.Requests
{
    public class VersionRequest
    {
        public VersionRequest()
            :base()
        {
        }
    }
}
