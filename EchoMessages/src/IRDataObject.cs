/*
 * Pairs a device ID with infrared data carried as a string.
 */
namespace Echo.Messages
{
	public class IRDataObject
	{
		public IRDataObject(string device_id, string infrared_data)
		{
			DeviceID = device_id;
			InfraredData = infrared_data;
		}

		public string DeviceID { get; set; }

		public string InfraredData { get; set; }
	}
}
