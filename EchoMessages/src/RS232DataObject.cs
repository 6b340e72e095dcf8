/*
 * Carries one piece of RS232 data with the device ID it belongs to and the stream index it is tied
 * to, all set by the constructor.
 */
namespace Echo.Messages
{
    public class RS232DataObject
    {
        public string DeviceID { get; set; }
        public string RS232Data { get; set; }
        public int StreamIndex { get; set; }

        public RS232DataObject(string device_id, string rs232_data, int stream_idx)
        {
            DeviceID = device_id;
            RS232Data = rs232_data;
            StreamIndex = stream_idx;
        }
    }
}
