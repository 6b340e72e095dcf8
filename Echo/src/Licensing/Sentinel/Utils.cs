using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using SentinelRMSCore;
using SentinelRMSCore.RMSException;
using SentinelRMSCore.Structs;

namespace Echo.Licensing.Sentinel
{
    public class Utils
    {

        //! Provides the information that is to be used to lock the machine.
        /*!
          VLS_LOCK_ID_PROM (0x00000001)	The Ethernet ID for Token Ring, FDDI, and other LANS. \n
          VLS_LOCK_IP_ADDR (0x00000002)	The IP address of the machine. \n
          VLS_LOCK_DISK_ID (0x00000004)	The first active drive volume ID number. \n
          VLS_LOCK_HOSTNAME (0x00000008) The network name of the machine. \n
          VLS_LOCK_ETHERNET (0x00000010) The Ethernet device number. \n
          VLS_LOCK_NW_SERIAL (0x00000040)	The SafeNet Shell serial number. \n
          VLS_LOCK_PORTABLE_SERV (0x00000080) Applies if VLS_LOCK_IP_ADDR (0x00000002) is used and the IP address of the Local Server always changes by using portable lock. \n
          VLS_LOCK_CUSTOM (0x00000100)	The default si_custom field. \n
          VLS_LOCK_PROCESSOR_ID (0x00000200)	The processor ID. \n
          VLS_LOCK_CUSTOM_EX (0x00000400)	An OEM custom value. \n
          VLS_LOCK_HARD_DISK_SERIAL (0x00000800)	The serial number of the primary hard disk. \n
          VLS_LOCK_CPU_INFO (0x00001000)	CPU information. \n
          VLS_LOCK_UUID (0x00003000)	The universally unique string representing a MAC Address */
        [Flags]
        public enum lockSelectors : int
        {
            VLS_LOCK_ID_PROM = 1,
            VLS_LOCK_IP_ADDR = 2,
            VLS_LOCK_DISK_ID = 4,
            VLS_LOCK_HOSTNAME = 8,
            VLS_LOCK_ETHERNET = 16,
            VLS_LOCK_NW_SERIAL = 64,
            VLS_LOCK_PORTABLE_SERV = 128,
            VLS_LOCK_CUSTOM = 256,
            VLS_LOCK_PROCESSOR_ID = 512,
            VLS_LOCK_CUSTOM_EX = 1024,
            VLS_LOCK_HARD_DISK_SERIAL = 2048,
            VLS_LOCK_CPU_INFO = 4096,
            /// <summary>
            /// This value covers both CPU_INFO and HARD_DISK_SERIAL bits, so testing for it with
            /// HasFlag is also true when only those two are set.
            /// </summary>
            VLS_LOCK_UUID = 12288
        }
        /// <summary>
        /// Gets a code identifying the current computer.
        /// </summary>
        /// <param name="lockSelectorsIn"></param>
        public static string getLockingCode(ref lockSelectors lockSelectorsIn)
        {


            try
            {
                // Uses a fresh, uninitialised SDK instance.
                return getLockingCode(new RMSDKCore(), ref lockSelectorsIn);
            }
            catch (RMSLicenseCoreException ex)
            {
                throw new Exception(ex.getErrorMessage());
            }

        }
        /// <summary>
        /// Gets a code identifying the current computer.
        /// </summary>
        /// <param name="rmsInstance">An initialized instance of the RMSDKCore object which holds a VLSmachineID structure and wraps all of the RMS SDK methods used by this function.</param>
        /// <param name="lockSelectorsIn">Indicates what information is used to get a licensing code.  This parameter must be set at least once to create the initial license request code retrieved by the LicenseID.LicenseRequestCode property.</param>
        public static string getLockingCode(RMSDKCore rmsInstance, ref lockSelectors lockSelectorsIn)
        {
            uint lockSelectors_return = (uint)lockSelectorsIn;
            uint lockSelectors = lockSelectors_return;
            StringBuilder strLockingCode = new StringBuilder(50);
            VLSmachineID machineID = new VLSmachineID();
            try
            {
                rmsInstance.VLSinitMachineID(ref machineID);
                // The SDK may narrow the selectors to those it could read; that result is written
                // back to the caller through the ref parameter.
                rmsInstance.VLSgetMachineID(lockSelectors, ref machineID, ref lockSelectors_return);
                rmsInstance.VLSmachineIDToLockCodeEx(ref machineID, lockSelectors, ref strLockingCode);
            }
            catch (RMSLicenseCoreException ex)
            {
                throw ex;
            }
            lockSelectorsIn = (Utils.lockSelectors)lockSelectors_return;
            // Groups the code in blocks of four, e.g. "ABCDEFGHIJKLMNOP" becomes "ABCD EFGH IJKL
            // MNOP"; a code shorter than 14 characters throws.
            return strLockingCode.ToString().Insert(4, " ").Insert(9, " ").Insert(14, " ");
        }

        public static DateTime ConvertFromUnixTimestamp(double timestamp)
        {
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // The timestamp is taken as UTC seconds and converted to local time.
            return TimeZoneInfo.ConvertTimeFromUtc(dt.AddSeconds(timestamp), TimeZoneInfo.Local);
        }

        public static double ConvertToUnixTimestamp(DateTime date)
        {
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // The date is not converted to UTC here, so a local DateTime gives an offset result;
            // partial seconds are dropped by Floor.
            TimeSpan diff = date - dt;
            return Math.Floor(diff.TotalSeconds);
        }

        public static List<licenseInformation> getFeatures()
        {
            return getFeatures("");
        }

        public static List<licenseInformation> getFeatures(string serverAddress)
        {
            uint returnCode;

            RMSDKCore rmsInstance = new RMSDKCore();

            returnCode = rmsInstance.VLSerrorHandle(0);
            returnCode = rmsInstance.VLSinitialize();

            if (String.IsNullOrEmpty(serverAddress))
            {
                returnCode = rmsInstance.VLSsetContactServer("localhost");
            }
            else
            {
                returnCode = rmsInstance.VLSsetContactServer(serverAddress);
            }

            List<licenseInformation> licenses = new List<licenseInformation>();
            try
            {
                VLSFeatureInfo featureInfoStruct;
                featureInfoStruct = new VLSFeatureInfo();
                featureInfoStruct.structSz = System.Runtime.InteropServices.Marshal.SizeOf(featureInfoStruct);
                int i = 0;

                // Code 10 means no feature at index i, which ends the walk; other non-zero codes
                // skip that index and carry on.
                while (returnCode != 10)
                {
                    returnCode = rmsInstance.VLSgetFeatureInfo(null, null, i, ref featureInfoStruct);

                    if (returnCode == 0)
                    {
                        licenses.Add(new licenseInformation(featureInfoStruct));
                    }
                    i++;
                }
            }
            catch (RMSLicenseCoreException ex)
            {
                // Code 10 may also arrive as an exception, which is the normal end of the list.
                if (ex.getErrorCode() != 10)
                {
                    throw ex;
                }
            }
            return licenses;
        }

        public static bool licenseManagerRunning(string licenseServer)
        {
            if (licenseServer != null)
            {
                // The no-network modes count as running without any query.
                if (licenseServer.ToUpper() == "NO-NET" || licenseServer.ToUpper() == "NO_NET")
                {
                    return true;
                }
            }

            VLSservInfo vlsServInfo;
            vlsServInfo = new VLSservInfo();
            vlsServInfo.structSz = System.Runtime.InteropServices.Marshal.SizeOf(vlsServInfo);
            RMSDKCore rmsInstance = new RMSDKCore();
            rmsInstance.VLSerrorHandle(0);
            rmsInstance.VLSinitialize();
            rmsInstance.VLSsetBroadcastInterval(0);
            // Short timeout and no broadcast so an absent server answers quickly.
            rmsInstance.VLSsetTimeoutInterval(1);
            try
            {
                rmsInstance.VLSgetServInfo(licenseServer, ref vlsServInfo);
            }
            catch (RMSLicenseCoreException ex)
            {
                switch (ex.getErrorCode())
                {
                    // Codes 3, 4 and 5 mean the server could not be reached and give false; other
                    // errors propagate.
                    case 3:
                    case 4:
                    case 5:
                        return false;
                    default:
                        throw ex;
                }
            }
            return true;
        }

        public static string getRMSLibVersion()
        {
            RMSDKCore rmsInstance = new RMSDKCore();
            rmsInstance.VLSinitialize();
            LS_LIBVERSION pLibVersionInfo;
            pLibVersionInfo = new LS_LIBVERSION();
            rmsInstance.VLSgetLibInfo(ref pLibVersionInfo);
            return pLibVersionInfo.szVersion;
        }

        #region serialization
        /// <summary>
        /// The result must be cast to T by the caller.
        /// </summary>
        public static Object XMLToObject<T>(XmlDocument inputXML)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlNodeReader reader = new XmlNodeReader(inputXML.DocumentElement);

            return serializer.Deserialize(reader);
        }

        #endregion
    }
}
