/*
 * Event payload with a device ID plus Progress and Total counts, stored with no check that
 * Progress stays within Total or that Total is nonzero.
 */
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Fanout
{
    public class FirmwareUpdateProgressArgs
    {
        public string DeviceID { get; set; }
        public int Progress { get; set; }
        public int Total { get; set; }

        public FirmwareUpdateProgressArgs(string device_id, int progress, int total)
        {
            DeviceID = device_id;
            Progress = progress;
            Total = total;
        }
    }
}
