/*
 * Success-and-message reply that adds no fields beyond BaseResponse.
 */
namespace Echo.Messages.Config.Responses
{
    public class DeviceConnectedResponse : BaseResponse
    {
        public DeviceConnectedResponse(bool success, string message): base(success, message)
        {

        }
    }
}
