/*
 * Carries a device's activity, link mode, temperature, boot firmware, update and error state. The
 * constructor replaces a null error status with a default one, so ErrorStatus is never null right
 * after construction.
 */
using System;

using Newtonsoft.Json;

namespace Echo.Messages
{
	public class DeviceStatus
	{
		public DeviceStatus(bool active, bool point_to_point, int temperature, FirmwareType boot_status, bool update_in_progress, DeviceErrorStatus error_status)
		{
			IsActive = active;
			IsPointToPoint = point_to_point;
			Temperature = temperature;
			BootStatus = boot_status;
			UpdateInProgress = update_in_progress;
			if (error_status == null)
			{
				ErrorStatus = new DeviceErrorStatus(false, 0);
			}
			else
			{
				ErrorStatus = error_status;
			}
		}

		public bool IsActive { get; set; }

		[SystemTag]
		[JsonIgnore]
		public string IsPointToPointString { get
			{
				// Returns a fixed label only when IsPointToPoint is true, and an empty string
				// otherwise. JsonIgnore keeps this derived value out of JSON.
				if (!IsPointToPoint) { return String.Empty; }
				return "IsPointToPoint";
			} }

		public bool IsPointToPoint { get; set; }

		public int Temperature { get; set; }

		public FirmwareType BootStatus { get; set; }

		public bool UpdateInProgress { get; set; }

		public DeviceErrorStatus ErrorStatus { get; set; }

	}
}
