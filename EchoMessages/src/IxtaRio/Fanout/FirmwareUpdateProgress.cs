/*
 * Fanout message with a device ID plus Progress and Total counts. No check ties Progress to Total
 * or rules out a zero Total.
 */
using System;

namespace Echo.Messages.IxtaRio.Fanout
{
    public class FirmwareUpdateProgress
    {
        public string DeviceID { get; set; }
        public int Progress { get; set; }
        public int Total { get; set; }

        public FirmwareUpdateProgress(string device_id, int progress, int total)
        {
            DeviceID = device_id;
            Progress = progress;
            Total = total;
        }
    }
}
