/*
 * Firmware image kind: PRIMARY is 0, GOLDEN is 1 and UNKNOWN is 2.
 */
namespace Echo.Messages
{
	public enum FirmwareType
	{
		PRIMARY = 0,
		GOLDEN = 1,
		UNKNOWN = 2
	}
}
