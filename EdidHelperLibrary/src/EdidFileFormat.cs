/*
 * Lists the three EDID file formats that reading detects and writing produces.
 */
namespace EdidHelperLibrary
{
	public enum EdidFileFormat
	{
		Binary,
		PhoenixEditor,
		HexString,
	}
}
