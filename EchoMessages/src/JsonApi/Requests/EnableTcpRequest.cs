/*
 * One Enable flag set by the constructor; EnableTcpRequestArgs carries the same flag.
 */
namespace Echo.Messages.JsonApi.Requests
{
    public class EnableTcpRequest
    {

        public bool Enable;

        public EnableTcpRequest(bool enable)
        {
            Enable = enable;
        }


    }
}
