/*
 * Carries one IP string, unlike the field-less StartAppStartRequest.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class StopAppStartRequest
    {

        public string IP;

        public StopAppStartRequest(string ip)
        {
            IP = ip;
        }

    }
}
