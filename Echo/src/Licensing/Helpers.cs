/*
 * Turns Shafer error codes into exceptions. Also reads, fetches and saves the license code kept in
 * License.txt in the current working directory.
 */
using System;
using System.IO;

namespace Echo.Licensing
{
	internal static class Helpers
	{
		public static void ThrowShaferError (int error)
		{
			string errorMsg = string.Empty;
			Shafer.GetErrorMessage(error, ref errorMsg);
			throw new Exception(string.Format("Shafer DLL: {0}", errorMsg));
		}

		public static int GetLicenseFromServer(Shafer shafer)
		{
			string licenseCode = GetLicenseCode();

			int LicenseStatus = 0;
			// A negative connectivity result skips the fetch and returns the locally held status
			// without checking its value.
			int rv = shafer.NSLTestInternetConnection();
			if (rv < 0)
			{
				rv = shafer.GetLicenseStatus(ref LicenseStatus);
				if (rv < 0)
				{
					ThrowShaferError(rv);
				}
			}
			else
			{
				rv = shafer.GetLicense(licenseCode, null);
				if (rv < 0)
				{
					ThrowShaferError(rv);
				}
				rv = shafer.GetLicenseStatus(ref LicenseStatus);
				if (rv < 0)
				{
					ThrowShaferError(rv);
				}

				if ( LicenseStatus == -113 )
				{
					ThrowShaferError(rv);
				}
				// Any non-positive status after a fresh fetch is reported as an expired license.
				if (LicenseStatus <= 0)
				{
					throw new Exception("License Expired!");
				}
			}
			return LicenseStatus;
		}

		public static string GetLicenseCode ()
		{
			string licenseCode = string.Empty;
			// The relative path resolves against the working directory. A missing file yields an
			// empty code.
			if (File.Exists("License.txt"))
			{
				licenseCode = File.ReadAllText("License.txt");
			}
			return licenseCode;
		}

		public static void SaveLicenseCode (string licenseCode)
		{
			// Writes to a randomly named file first, so a failed write leaves any existing
			// License.txt untouched. The temporary file is then copied over the final path and
			// deleted.
			string tempPath = Path.GetRandomFileName();
			string finalPath = "License.txt";

			File.WriteAllText(tempPath, licenseCode);
			File.Copy(tempPath, finalPath, true);
			File.Delete(tempPath);
		}
	}
}
