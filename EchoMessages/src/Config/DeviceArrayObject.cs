/*
 * Ties one device ID to a row and column; the display array conversions find a device by
 * case-insensitive ID or by exact position.
 */
using Newtonsoft.Json;

namespace Echo.Messages.Config
{
    public class DeviceArrayObject 
    {
        [SystemTag("DeviceArrayObject")]
        public string DeviceID { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }

        public DeviceArrayObject(string deviceID, int row, int column)
        {
            DeviceID = deviceID;
            Row = row;
            Column = column;
        }
    }
}
