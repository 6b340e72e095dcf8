/*
 * Holds the parameters passed to Shafer.init and the names of the device-count field and layouts
 * feature that Checker queries.
 */
namespace Echo.Licensing
{
	internal static class Constants
	{
		public static int customerID = 0;
		public static int productID = 0;
		public static uint X = 0;
		public static uint Y = 0;
		public static uint Z = 0;

		public static string aaDeviceCount = "DeviceCount";
		public static string featureAllowLayouts = "L0001";
	}
}
