/*
 * Holds a device identifier and a MAC address together, both set by the constructor and writable
 * afterwards.
 */
using Newtonsoft.Json;

namespace Echo.Messages.Config
{
    public class DeletedDeviceObject 
    {
        public string DeviceID { get; set; }
        public string IcronMACAddress { get; set; }

        public DeletedDeviceObject(string deviceID, string icronMACAddress)
        {
            DeviceID = deviceID;
            IcronMACAddress = icronMACAddress;
        }
    }
}
