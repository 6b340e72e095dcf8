/*
 * Carries no data; its type alone identifies a status request.
 */
namespace Echo.Messages.XYSwitch.Requests
{
    public class GetStatusRequest
    {
        public GetStatusRequest()
        {
        }
    }
}
