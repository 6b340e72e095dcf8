/*
 * Standalone request, not a BaseHeader, holding a single boolean option.
 */
namespace Echo.Messages.Icron.Requests
{
    public class GetAllDevicesInformationRequest
    {
        public bool GetFromXUSBNet { get; set; }
    }
}
