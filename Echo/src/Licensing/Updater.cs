/*
 * Drives license activation through one static Shafer instance, which the static constructor
 * initializes with the customer and product constants. The methods create deactivation and
 * activation certificates and import an activation certificate. Every negative Shafer result code
 * is handed to Helpers.ThrowShaferError, and the license code is read and saved through Helpers.
 */
using System;

namespace Echo.Licensing
{
    public class Updater
    {
        private static Shafer shafer;

        static Updater()
        {
            // Runs once per process. An exception thrown here, including the
            // BadImageFormatException for a demo library, makes later uses of Updater raise
            // TypeInitializationException.
            shafer = new Shafer();

            bool demo = false;
            int res = shafer.init(Constants.customerID, Constants.productID, Constants.X, Constants.Y,
                Constants.Z, ref demo);

            if (demo)
                throw new BadImageFormatException("Shafer DLL");
            if (res < 0)
                Helpers.ThrowShaferError(res);
        }

        /// <summary>
        /// Generates the deactivation certificate.
        /// </summary>
        public static string CreateDeactivationCertificate()
        {
            string certificate = String.Empty;
            int res = shafer.GetDeactivationCert(Helpers.GetLicenseCode(), ref certificate);
            if (res < 0)
                Helpers.ThrowShaferError(res);
            return certificate;
        }

        /// <summary>
        /// Gets the activation certificate using the given license code, or the stored license code if none is given.
        /// </summary>
        public static string CreateActivationCertificate(string licenseCode)
        {
            string certificate = string.Empty;
            if (string.IsNullOrEmpty(licenseCode))
            {
                licenseCode = Helpers.GetLicenseCode();
            }

            // The code is saved before the certificate request, so it stays stored even when the
            // request fails.
            Helpers.SaveLicenseCode(licenseCode);
            int res = shafer.GetActivationCert(licenseCode, ref certificate, null);
            if (res < 0)
                Helpers.ThrowShaferError(res);

            return certificate;
        }

        /// <summary>
        /// Imports the activation certificate into the local computer.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        public static bool ImportActivationCertificate(string certificate)
        {
            int res = shafer.ImportActivationCert(Helpers.GetLicenseCode(), certificate);
            if (res < 0)
                Helpers.ThrowShaferError(res);

            // A successful import is followed by a status check: -2 raises the back-dating error
            // and any value other than 1 raises Not authorized, so this method either returns true
            // or throws.
            int status = -1;
            res = shafer.GetLicenseStatus(ref status);
            if (res < 0)
                Helpers.ThrowShaferError(res);

            if (status == -2)
                throw new Exception("Back dating encountered!");
            if (status != 1)
                throw new Exception("Not authorized");

            return true;
        }
    }
}
