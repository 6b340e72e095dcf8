/*
 * One Enable flag set by the constructor; EnableRS232RequestArgs carries the same flag.
 */
namespace Echo.Messages.JsonApi.Requests
{
    public class EnableRS232Request
    {

        public bool Enable;

        public EnableRS232Request(bool enable)
        {
            Enable = enable;
        }


    }
}
