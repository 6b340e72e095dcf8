/*
 * Names one firmware file by its file name.
 */
namespace Echo.Messages
{
	public class FirmwareItemObject
	{
		public FirmwareItemObject(string file_name)
		{
			FileName = file_name;
		}

		public string FileName { get; set; }
	}
}
