/*
 * Gathers device replies into one list; the constructor keeps the caller's list instance rather
 * than copying it.
 */
using System.Collections.Generic;

namespace Echo.Messages.Icron.Responses
{
    public class GetAllDevicesInformationResponse : IUnionable
    {
        public List<DeviceInformationResponse> Devices { get; }

        public GetAllDevicesInformationResponse(List<DeviceInformationResponse> devices)
        {
            Devices = devices;
        }

        /// <summary>
        /// Appends u's devices after this one's, changing this list in place, and so also the
        /// caller's original list. u must be of this type, and neither list may be null.
        /// </summary>
        public void Union(IUnionable u)
        {
            var others = (GetAllDevicesInformationResponse)u;
            Devices.AddRange(others.Devices);
        }

        public static GetAllDevicesInformationResponse MockResponse()
        {
            return new GetAllDevicesInformationResponse(new List<DeviceInformationResponse>());
        }
    }
}
