// Stand-in for the Shafer licence library, which can't be had here. It always refuses: no licence
// server is ever reachable, the licence status and every feature status are "not authorized", and
// no licence or certificate is ever made or accepted. Nothing (setting, date, file, argument)
// changes that. Only the members the licensing code calls are here.
using System.Collections.Generic;

namespace Echo.Licensing
{
    public class Shafer
    {
        private const int Success = 0;
        private const int ErrLicenseServerNotReachable = -100;
        private const int ErrNoLicense = -101;
        private const int ErrNoCertificate = -102;
        private const int ErrCertificateRefused = -103;
        private const int ErrUnknownCode = -199;

        // Licence and feature status 0: not authorized.
        private const int StatusNotAuthorized = 0;

        private static readonly Dictionary<int, string> Messages = new Dictionary<int, string>
        {
            { Success, "no error" },
            { ErrLicenseServerNotReachable, "licence server not reachable" },
            { ErrNoLicense, "no licence" },
            { ErrNoCertificate, "no certificate: this stand-in makes none" },
            { ErrCertificateRefused, "activation certificate refused" },
            { ErrUnknownCode, "unknown error code" },
        };

        /// <summary>Succeeds; the library is never in test mode.</summary>
        public int init(int customerID, int productID, uint x, uint y, uint z, ref bool testMode)
        {
            testMode = false;
            return Success;
        }

        /// <summary>Succeeds with status 0: not authorized.</summary>
        public int GetLicenseStatus(ref int licenseStatus)
        {
            licenseStatus = StatusNotAuthorized;
            return Success;
        }

        /// <summary>Succeeds with status 0: the feature is not authorized.</summary>
        public int GetFeatureStatus(string featureID, ref int featureStatus)
        {
            featureStatus = StatusNotAuthorized;
            return Success;
        }

        /// <summary>Succeeds with an empty value: no licence, so no field holds anything.</summary>
        public int GetAAFieldValue(string fieldName, ref string value)
        {
            value = string.Empty;
            return Success;
        }

        /// <summary>
        /// Fills the message for a code and returns 0; for a code the stand-in does not use it says
        /// so and returns ErrUnknownCode.
        /// </summary>
        public static int GetErrorMessage(int errorCode, ref string message)
        {
            string text;
            if (Messages.TryGetValue(errorCode, out text))
            {
                message = text;
                return Success;
            }
            message = string.Format("{0} {1}", Messages[ErrUnknownCode], errorCode);
            return ErrUnknownCode;
        }

        /// <summary>No licence server is ever reachable.</summary>
        public int NSLTestInternetConnection()
        {
            return ErrLicenseServerNotReachable;
        }

        /// <summary>
        /// Fetching a licence needs the licence server, which is never reachable. The callers pass
        /// null as the second argument; what it carries is not known from them.
        /// </summary>
        public int GetLicense(string licenseCode, string reserved)
        {
            return ErrLicenseServerNotReachable;
        }

        /// <summary>There is no licence to deactivate; no certificate is made.</summary>
        public int GetDeactivationCert(string licenseCode, ref string certificate)
        {
            certificate = string.Empty;
            return ErrNoLicense;
        }

        /// <summary>
        /// No activation certificate is made. The callers pass null as the third argument; what it
        /// carries is not known from them.
        /// </summary>
        public int GetActivationCert(string licenseCode, ref string certificate, string reserved)
        {
            certificate = string.Empty;
            return ErrNoCertificate;
        }

        /// <summary>Every certificate is refused; nothing is activated.</summary>
        public int ImportActivationCert(string licenseCode, string certificate)
        {
            return ErrCertificateRefused;
        }
    }
}
