/*
 * Runs the licensing checks once, in the static constructor, and then tracks which devices hold a
 * seat. The constructor initializes the Shafer object and checks four things in order: init
 * success and no test mode, a license status of exactly 1, the layouts feature, and a device count
 * that parses as an integer. The first failure throws, so type initialization fails and every
 * later use of Checker throws TypeInitializationException. IsDeviceLicensed checks out one seat
 * per device the first time it sees it and records that device in the shared concurrent map.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
namespace Echo.Licensing
{
	public static class Checker
	{
		/// <summary>
		/// Maps a device ID to its seat count. A device counts as licensed only while its value is
		/// positive, and the only value ever written is 1.
		/// </summary>
		private static ConcurrentDictionary<string, int> deviceIDtoLicenseMap;
		private static Shafer shafer;

		static Checker()
		{
			deviceIDtoLicenseMap = new ConcurrentDictionary<string, int>();
			shafer = new Shafer();

			//
			// Initialize key parameters.
			//
			bool testMode = false;
			// init sets testMode through ref. A true result aborts before any license status is
			// read.
			int rv = shafer.init(Constants.customerID, Constants.productID, Constants.X, Constants.Y, Constants.Z, ref testMode);
			if (testMode)
			{
				throw new BadImageFormatException("Shafer DLL");
			}
			if (rv < 0)
			{
				Helpers.ThrowShaferError(rv);
			}

			//
			// Get the License Status.
			//
			int licenseStatus = -1;
			rv = shafer.GetLicenseStatus(ref licenseStatus);
			if (rv < 0)
			{
				Helpers.ThrowShaferError(rv);
			}
			// Status -2 is checked before the general non-1 check so that it gets its own message.
			if (licenseStatus == -2)
			{
				throw new Exception("Back dating encountered!");
			}
			if (licenseStatus != 1)
			{
				throw new Exception("Not authorized");
			}

			//
			// Make sure 'Lite' is allowed to use layouts
			//
			int featureStatus = 0;
			rv = shafer.GetFeatureStatus(Constants.featureAllowLayouts, ref featureStatus);
			if (rv < 0)
			{
				Helpers.ThrowShaferError(rv);
			}
			if (featureStatus != 1)
			{
				throw new Exception("Feature Lite not authorized");
			}

			//
			// Get DeviceCount from AAField
			//
			string deviceCountValue = string.Empty;
			rv = shafer.GetAAFieldValue(Constants.aaDeviceCount, ref deviceCountValue);
			if (rv < 0)
			{
				Helpers.ThrowShaferError(rv);
			}
			int deviceCount = 0;
			// A missing or non-numeric field value fails TryParse and aborts initialization.
			bool isParsed = int.TryParse(deviceCountValue, out deviceCount);
			if (!isParsed)
			{
				throw new Exception("Device count is 0");
			}
		}

		public static bool IsDeviceLicensed(string deviceID)
		{
			// Scans every entry with LINQ. A device with no entry, or with a non-positive value,
			// takes the checkout path.
			if (deviceIDtoLicenseMap.Where(kv => kv.Key == deviceID && kv.Value > 0).Count() == 0)
			{
				try
				{
					// If CheckOut throws, the map is left unchanged and false is returned, so the
					// next call for the device retries the checkout.
					CheckOut(string.Empty, 1);
					// Both the add and update factories return 1, so a stale non-positive value is
					// overwritten.
					deviceIDtoLicenseMap.AddOrUpdate(deviceID,
						key =>
						{
							return 1;
						},
						(key, oldValue) =>
						{
							return 1;
						});
				}
				catch (Exception)
				{
					return false;
				}
			}
			return true;
		}

		private static void CheckIn(string featureCodingID, uint numToCheckIn)
		{
		}

		private static void CheckOut (string featureCodingID, uint numToCheckOut)
		{
		}
	}
}
