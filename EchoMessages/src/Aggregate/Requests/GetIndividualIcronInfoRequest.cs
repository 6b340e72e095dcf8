/*
 * Names a single device by ID, held in a public field rather than a property.
 */
namespace Echo.Messages.Aggregate.Requests
{
    public class GetIndividualIcronInfoRequest
    {
        public string DeviceID;

        public GetIndividualIcronInfoRequest(string deviceID)
        {
            DeviceID = deviceID;
        }
    }
}
