/*
 * Carries one transmitter device, a list of receiver devices and a list of stream levels, along
 * with a flag set from the constructor's clear argument.
 */
using System.Collections.Generic;
using Echo.Messages.Enums;

namespace Echo.Messages.Aggregate.Requests
{
    public class XYTakeClearRequest
    {
        public string EncryptedAuthToken { get; set; }
        public DeviceObject TXDevice { get; set; }
        public List<DeviceObject> RXDevices { get; set; }
        /// <summary>
        /// Each entry is a StreamTypes value, so one request can name several stream types at once,
        /// such as HDMI and USB.
        /// </summary>
        public List<StreamTypes> Levels { get; set; }
        public bool ClearLevels { get; set; }

        /// <summary>
        /// The parameter named clear ends up in ClearLevels.
        /// </summary>
        public XYTakeClearRequest(string encryptedAuthToken, DeviceObject txDevice, List<DeviceObject> rxDevices, List<StreamTypes> levels, bool clear)
        {
            this.EncryptedAuthToken = encryptedAuthToken;
            this.TXDevice = txDevice;
            this.RXDevices = rxDevices;
            this.Levels = levels;
            this.ClearLevels = clear;
        }

    }
}
