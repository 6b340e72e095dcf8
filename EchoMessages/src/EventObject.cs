/*
 * Describes one device event by device ID, event ID, type, timestamp and an optional request ID.
 * EventType is read and written through TolerantEnumConverter instead of the default enum
 * handling.
 */
using Newtonsoft.Json;

using Echo.Messages.Enums;

namespace Echo.Messages
{
	public class EventObject
	{
		public EventObject(string device_id, int event_id, EventTypes event_type, long timestamp, int? request_id)
		{
			DeviceID = device_id;
			EventID = event_id;
			EventType = event_type;
			Timestamp = timestamp;
			RequestID = request_id;
		}

		public string DeviceID { get; set; }

		public int EventID { get; set; }

		[JsonConverter(typeof(TolerantEnumConverter))]
		public EventTypes EventType { get; set; }

		public long Timestamp { get; set; }

		public int? RequestID { get; set; }
	}
}
