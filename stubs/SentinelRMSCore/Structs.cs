// Stand-in for the Sentinel RMS SDK .NET wrapper, which can't be had here; it always refuses (see
// RMSDKCore.cs). These are the structs the licensing code passes to it, with only the fields the
// code reads or writes (VLSmachineID, whose fields the code never touches, holds what the
// stand-in read of this machine).
using System.Runtime.InteropServices;

namespace SentinelRMSCore.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct VLSClientInfo
    {
        public string user_name;
        public string host_name;
        public int is_commuted;
        public int end_time;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VLSFeatureInfo
    {
        public int structSz;
        public string feature_name;
        public string version;
        public int lic_type;
        public int trial_current_status;
        public int trial_calendar_period_left;
        public int trial_elapsed_period_left;
        public int death_day;
        public int num_licenses;
        public int lic_from_free_pool;
        public int lic_from_resv;
        public int total_resv;
        public int is_standalone;
        public int isRedundant;
        public int isCommuter;
        public int commuter_keys_left;
        public int commuted_keys;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VLSlicenseInfo
    {
        public int structSz;
        public string license_hash;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VLSservInfo
    {
        public int structSz;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct LS_LIBVERSION
    {
        public string szVersion;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VLSmachineID
    {
        // Lock selector bits the stand-in actually read into this id.
        public uint selectors_read;
        public string host_name;
    }
}
