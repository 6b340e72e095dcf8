// Stand-in for the Sentinel RMS SDK .NET wrapper, which can't be had here. It always refuses: it
// behaves as a machine with no Sentinel licence server. Set-up calls succeed, but there is no
// licence server to ask (code 3), no feature or licence is ever found (code 10), nothing can be
// deleted from or added to the licence file, and nothing (setting, date, file, argument) changes
// that. Only the members the licensing code calls are here.
using System;
using System.Security.Cryptography;
using System.Text;
using SentinelRMSCore.RMSException;
using SentinelRMSCore.Structs;

namespace SentinelRMSCore
{
    public class RMSDKCore
    {
        private const uint Success = 0;
        // The two codes the callers interpret: 3 (with 4 and 5) means the licence server can't be
        // reached, 10 ends the walk over features.
        private const uint ServerNotRunning = 3;
        private const uint NoSuchFeature = 10;
        // The stand-in's own codes.
        private const uint LicenseNotAdded = 20;
        private const uint LockInfoUnavailable = 21;

        // The one lock selector this stand-in can read of this machine: its host name.
        private const uint LockHostName = 8;

        private const string LibVersion = "stand-in";

        // Error handle 0 (the callers' setting, and the start state) reports failures as
        // RMSLicenseCoreException; any other value returns the failure code instead.
        private bool _throwOnError = true;

        public uint VLSerrorHandle(int flag)
        {
            _throwOnError = flag == 0;
            return Success;
        }

        public uint VLSinitialize()
        {
            return Success;
        }

        public uint VLScleanup()
        {
            return Success;
        }

        public uint VLSsetContactServer(string serverName)
        {
            return Success;
        }

        public uint VLSsetBroadcastInterval(int interval)
        {
            return Success;
        }

        public uint VLSsetTimeoutInterval(int interval)
        {
            return Success;
        }

        public uint VLSgetLibInfo(ref LS_LIBVERSION libVersion)
        {
            libVersion.szVersion = LibVersion;
            return Success;
        }

        /// <summary>No licence server runs here.</summary>
        public uint VLSgetServInfo(string serverName, ref VLSservInfo servInfo)
        {
            return Fail(ServerNotRunning, string.Format("licence server not running on {0}", serverName ?? "(default)"));
        }

        /// <summary>No feature exists, at any index; the struct is left as given.</summary>
        public uint VLSgetFeatureInfo(string featureName, string version, int index, ref VLSFeatureInfo featureInfo)
        {
            return Fail(NoSuchFeature, "no such feature");
        }

        /// <summary>
        /// No licence exists; the struct is left as given. The callers pass 0, null, 0 for the
        /// third to fifth arguments; what they carry is not known from them.
        /// </summary>
        public uint VLSgetLicenseInfo(string featureName, string version, int option, string licenseHash,
            int licenseHashLength, int index, ref VLSlicenseInfo licenseInfo)
        {
            return Fail(NoSuchFeature, "no such feature");
        }

        /// <summary>No feature exists, so it has no clients; the list is left empty.</summary>
        public uint VLSgetClientInfo(string featureName, string version, ref VLSClientInfo[] clientInfo)
        {
            clientInfo = new VLSClientInfo[0];
            return Fail(NoSuchFeature, "no such feature");
        }

        /// <summary>There is no licence to delete; nothing is written to the buffer.</summary>
        public uint VLSdeleteLicenseFromFile(string featureName, string version, string licenseHash,
            int licenseHashLength, StringBuilder licenseRemoved, ref int length)
        {
            length = 0;
            return Fail(NoSuchFeature, "no such feature: no licence to delete");
        }

        /// <summary>
        /// Adding a licence always fails, and always by exception, whatever the error handle, so
        /// a caller that ignores the return code can't take it for a success.
        /// </summary>
        public uint VLSaddFeatureToFile(string licenseString)
        {
            throw new RMSLicenseCoreException((int)LicenseNotAdded, "licence not added: this stand-in accepts no licence");
        }

        public uint VLSinitMachineID(ref VLSmachineID machineID)
        {
            machineID = new VLSmachineID();
            return Success;
        }

        /// <summary>
        /// Reads the requested lock selectors it can: only the host name (VLS_LOCK_HOSTNAME, 8).
        /// The selectors read are given back; when none of the requested ones can be read it
        /// fails and gives back 0.
        /// </summary>
        public uint VLSgetMachineID(uint lockSelectors, ref VLSmachineID machineID, ref uint lockSelectorsRead)
        {
            lockSelectorsRead = lockSelectors & LockHostName;
            if (lockSelectorsRead == 0)
            {
                return Fail(LockInfoUnavailable, string.Format("none of the lock selectors 0x{0:X} can be read by this stand-in (it reads only the host name, 0x8)", lockSelectors));
            }
            machineID.selectors_read = lockSelectorsRead;
            machineID.host_name = Environment.MachineName;
            return Success;
        }

        /// <summary>
        /// The lock code of the selectors the id holds: the first 16 hex digits of the SHA-256 of
        /// this machine's host name. Fails, leaving the code empty, when the id holds none of them.
        /// </summary>
        public uint VLSmachineIDToLockCodeEx(ref VLSmachineID machineID, uint lockSelectors, ref StringBuilder lockCode)
        {
            lockCode.Clear();
            if ((lockSelectors & machineID.selectors_read & LockHostName) == 0 || string.IsNullOrEmpty(machineID.host_name))
            {
                return Fail(LockInfoUnavailable, string.Format("the machine id holds none of the lock selectors 0x{0:X}", lockSelectors));
            }
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(machineID.host_name));
                for (int i = 0; i < 8; i++)
                {
                    lockCode.Append(hash[i].ToString("X2"));
                }
            }
            return Success;
        }

        private uint Fail(uint code, string message)
        {
            if (_throwOnError)
            {
                throw new RMSLicenseCoreException((int)code, message);
            }
            return code;
        }
    }
}
