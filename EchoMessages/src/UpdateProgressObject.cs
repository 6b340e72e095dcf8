/*
 * Reports update progress for a device as Progress and Total, both stored exactly as given, so any
 * consumer that divides them must handle a Total of zero.
 */
using System;

namespace Echo.Messages
{
    public class UpdateProgressObject
    {
        public string DeviceID { get; set; }
        public int Progress { get; set; }
        public int Total { get; set; }

        public UpdateProgressObject(string device_id, int progress, int total)
        {
            DeviceID = device_id;
            Progress = progress;
            Total = total;
        }
    }
}
