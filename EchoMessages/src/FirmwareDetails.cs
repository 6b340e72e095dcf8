/*
 * Describes one firmware image by type, version and RC string, with a flag for whether details are
 * available. The type serializes as its enum name through StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Echo.Messages.Enums;

namespace Echo.Messages
{
	public class FirmwareDetails
	{
		public FirmwareDetails(FirmwareType type, bool details_available, string firmware_version, string firmware_rc)
		{
			Type = type;
			FirmwareVersion = firmware_version;
			DetailsAvailable = details_available;
			FirmwareRC = firmware_rc;
		}

		[JsonConverter(typeof(StringEnumConverter))]
		public FirmwareType Type { get; set; }

		public bool DetailsAvailable { get; set; }

		public string FirmwareVersion { get; set; }

		public string FirmwareRC { get; set; }
	}
}
