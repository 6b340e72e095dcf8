/*
 * Reports whether a monitor is connected to an HDMI node, and the monitor's EDID string.
 */
namespace Echo.Messages
{
	public class HdmiMonitorNodeStatus
	{
		public HdmiMonitorNodeStatus(bool connected, string edid)
		{
			IsConnected = connected;
			Edid = edid;
		}
		public bool IsConnected { get; set; }

		public string Edid { get; set; }
	}
}
