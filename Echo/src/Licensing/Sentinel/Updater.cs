/*
 * Wraps a Sentinel RMS SDK session for the local license server. The constructor checks for the
 * license manager executable and, when it is found, sets up one RMSDKCore that the other methods
 * share. Callers generate a machine fingerprint, pass the license text issued for it to
 * ActivateLicense, and then read the licensed device count back from the Total_Device_Count
 * feature. When the executable is missing, _rmsSdkCore stays null, fingerprint generation returns
 * a placeholder and activation returns false. Dispose releases the SDK session, and every message
 * goes out through the static LogEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using SentinelRMSCore;
using SentinelRMSCore.RMSException;
using SentinelRMSCore.Structs;

namespace Echo.Licensing.Sentinel
{
    public class Updater : IDisposable
    {
        /// <summary>
        /// Created, configured and initialized only when the license manager executable exists;
        /// null otherwise.
        /// </summary>
        private RMSDKCore _rmsSdkCore;
        private bool _licenseSoftwareInstalled;
        /// <summary>
        /// Name and version of the feature whose license count GetLicensedTotalDeviceCount returns
        /// and whose earlier licenses ActivateLicense deletes before adding new ones.
        /// </summary>
        private const string TOTAL_DEVICE_COUNT = "Total_Device_Count";
        private const string TOTAL_DEVICE_COUNT_VERSION = "1.0";

        public class LogEventArgs
        {
            public string Text;

            public LogEventArgs(string text)
            {
                Text = text;
            }
        }

        /// <summary>
        /// Static, so one subscription receives messages from every instance; subscribe before
        /// constructing an Updater to see messages raised by the constructor.
        /// </summary>
        public static event EventHandler<LogEventArgs> LogEvent;

        public Updater()
        {
            // Whether the license manager executable exists at this fixed path decides if this
            // instance attempts any SDK work.
            _licenseSoftwareInstalled = File.Exists(@"C:\Program Files (x86)\Common Files\SafeNet Sentinel\Sentinel RMS License Manager\WinNT\lservnt.exe");
            if (_licenseSoftwareInstalled)
            {
                _rmsSdkCore = new RMSDKCore();
                try
                {
                    // Setup runs in this order: error handling mode, then library initialization,
                    // then the localhost contact server. Each failure is logged and rethrown as a
                    // plain Exception, so a failed constructor leaves no usable instance.
                    _rmsSdkCore.VLSerrorHandle(0);
                }
                catch (RMSLicenseCoreException returnObj)
                {
                    var errorMessage = String.Format("Changing error handle failed with ErrorCode: {0}, ErrorMessage: {1}", returnObj.getErrorCode(), returnObj.getErrorMessage());
                    Console.WriteLine(errorMessage);
                    LogEvent?.Invoke(this, new LogEventArgs(errorMessage));
                    throw new Exception(errorMessage);
                }

                try
                {
                    _rmsSdkCore.VLSinitialize();
                }
                catch (RMSLicenseCoreException returnObj)
                {
                    var errorMessage = String.Format("Changing error handle failed with ErrorCode: {0}, ErrorMessage: {1}", returnObj.getErrorCode(), returnObj.getErrorMessage());
                    Console.WriteLine(errorMessage);
                    LogEvent?.Invoke(this, new LogEventArgs(errorMessage));
                    throw new Exception(errorMessage);
                }

                try
                {
                    _rmsSdkCore.VLSsetContactServer("localhost");
                }
                catch (RMSLicenseCoreException returnObj)
                {
                    var errorMessage = String.Format("Changing error handle failed with ErrorCode: {0}, ErrorMessage: {1}", returnObj.getErrorCode(), returnObj.getErrorMessage());
                    Console.WriteLine(errorMessage);
                    LogEvent?.Invoke(this, new LogEventArgs(errorMessage));
                    throw new Exception(errorMessage);
                }
            }
            else
            {
                LogEvent?.Invoke(this, new LogEventArgs("Sentinel not installed.  Certain portions of the environment will be unavailable."));
            }
        }

        /// <summary>
        /// Generate the License request code. This code will be used to generate a license.
        /// </summary>
        public string GenerateFingerprintCode()
        {
            if (_licenseSoftwareInstalled)
            {
                // Locks to disk volume ID, hard disk serial and CPU info (4 | 2048 | 4096 = 6148).
                // The returned code has spaces inserted after every four characters, so
                // ABCDEFGHIJKLMNOP comes back as ABCD EFGH IJKL MNOP.
                Utils.lockSelectors selectors = Utils.lockSelectors.VLS_LOCK_DISK_ID | Utils.lockSelectors.VLS_LOCK_HARD_DISK_SERIAL | Utils.lockSelectors.VLS_LOCK_CPU_INFO;
                return Utils.getLockingCode(_rmsSdkCore, ref selectors);
            }
            else
            {
                return "NO_LICENSE_SERVER";
            }
        }

        /// <summary>
        /// Activate the license sent as the parameter. This license must match our generated machine fingerprint code.
        /// </summary>
        /// <param name="licenseString"></param>
        public bool ActivateLicense(string licenseString)
        {
            if (_licenseSoftwareInstalled)
            {
                //remove any TotalDeviceCount feature that may be there
                List<licenseInformation> licensedFeatures = Utils.getFeatures("");
                // Lists every feature on localhost through a separate SDK session. For each
                // feature, it asks to delete the Total_Device_Count license whose hash matches
                // that feature's license; failures are only logged, so activation continues.
                foreach (licenseInformation license in licensedFeatures) { 
                    try
                    {
                        // Receives the removed license text; length passes the same 5200-character
                        // capacity to the SDK.
                        StringBuilder strLicenseRemoved = new StringBuilder(5200);
                        string licHash = license.licenseInfo(_rmsSdkCore).license_hash;
                        int length = 5200;
                        _rmsSdkCore.VLSdeleteLicenseFromFile(TOTAL_DEVICE_COUNT, TOTAL_DEVICE_COUNT_VERSION, licHash, licHash.Length, strLicenseRemoved, ref length);
                    }
                    catch (RMSLicenseCoreException returnObj)
                    {
                        var errorMessage = String.Format("DeleteLicenseFromFile failed with ErrorCode: {0}, ErrorMessage: {1}", returnObj.getErrorCode(), returnObj.getErrorMessage());
                        Console.WriteLine(errorMessage);
                        LogEvent?.Invoke(this, new LogEventArgs(errorMessage));
                    }

                }
                // Licenses in the input are separated by '*', and each one gets its leading '*'
                // back before it is added, so *A*B adds *A and then *B.
                string[] licenses = licenseString.Split(new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string lic in licenses)
                {
                    try
                    {
                        _rmsSdkCore.VLSaddFeatureToFile("*" + lic);
                    }
                    catch (RMSLicenseCoreException returnObj)
                    {
                        var errorMessage = String.Format("ActivateLicense failed with ErrorCode: {0}, ErrorMessage: {1}", returnObj.getErrorCode(), returnObj.getErrorMessage());
                        Console.WriteLine(errorMessage);
                        LogEvent?.Invoke(this, new LogEventArgs(errorMessage));
                        // Stops at the first rejected license; licenses already added stay in the
                        // file.
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the total device count.
        /// </summary>
        public int GetLicensedTotalDeviceCount()
        {
            // Returns 0 when the license file is absent. Otherwise it reads index 0 of
            // Total_Device_Count and returns that feature's license count, or logs an SDK error
            // and returns 0.
            if (File.Exists(Utilities.WelrolorPath.LicenseFilePath))
            {
                VLSFeatureInfo featureInfoStruct = new VLSFeatureInfo();
                try
                {
                    // Sets structSz to the marshalled size before the SDK call, as each struct
                    // query in these files does.
                    featureInfoStruct.structSz = Marshal.SizeOf(featureInfoStruct);
                    _rmsSdkCore.VLSgetFeatureInfo(TOTAL_DEVICE_COUNT, TOTAL_DEVICE_COUNT_VERSION, 0, ref featureInfoStruct);
                }
                catch (RMSLicenseCoreException returnObj)
                {
                    var errorMessage = String.Format("GetLicensedTotalDeviceCount failed with ErrorCode: {0}, ErrorMessage: {1}", returnObj.getErrorCode(), returnObj.getErrorMessage());
                    Console.WriteLine(errorMessage);
                    LogEvent?.Invoke(this, new LogEventArgs(errorMessage));
                    return 0;
                }


                return featureInfoStruct.num_licenses;
            }
            return 0;
        }

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// Calls VLScleanup only on an explicit Dispose. The finalizer passes false, so that path
        /// just marks the object disposed, and disposedValue makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_rmsSdkCore != null)
                    {
                        _rmsSdkCore.VLScleanup();
                    }

                }

                disposedValue = true;
            }
        }

        ~Updater()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
