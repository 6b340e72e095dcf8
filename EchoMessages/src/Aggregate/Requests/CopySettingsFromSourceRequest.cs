/*
 * Bundles a token, a source device ID, a device object and the destination device IDs for copying
 * settings from one device to others. Every value is stored as given.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Echo.Messages.Aggregate.Requests
{
    public class CopySettingsFromSourceRequest
    {
        public string EncryptedAuthToken { get; set; }
        public string SourceDeviceID { get; set; }
        public DeviceObject Device { get; set; }
        public List<string> DestinationDeviceIDs { get; set; }

        /// <summary>
        /// Nothing here ties sourceDeviceID to device, and an empty or null destination list is
        /// stored unchanged.
        /// </summary>
        public CopySettingsFromSourceRequest(string encryptedAuthToken, string sourceDeviceID, DeviceObject device, List<string> destinationDeviceIDs)
        {
            this.EncryptedAuthToken = encryptedAuthToken;
            this.SourceDeviceID = sourceDeviceID;
            this.Device = device;
            this.DestinationDeviceIDs = destinationDeviceIDs;
        }
    }
}
