/*
 * Carries one IP string, stored as passed with no format check.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class ShutdownControllerRequest
    {

        public string IP;

        public ShutdownControllerRequest(string ip)
        {
            IP = ip;
        }

    }
}
