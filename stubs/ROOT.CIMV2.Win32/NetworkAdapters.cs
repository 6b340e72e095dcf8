// Stand-in for the WMI wrapper classes ROOT.CIMV2.Win32.NetworkAdapter and NetworkAdapterConfiguration
// (generated for Windows, not to be had here): only the members WindowsManagement calls, over the
// network interfaces this machine reports. Enable and Disable set the link up or down with iproute2.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;

namespace ROOT.CIMV2.Win32
{
    public class NetworkAdapterConfiguration
    {
        public string Description { get; private set; }
        public uint InterfaceIndex { get; private set; }

        public static IEnumerable<NetworkAdapterConfiguration> GetInstances()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Select(n => new NetworkAdapterConfiguration { Description = n.Description, InterfaceIndex = NetworkAdapter.IndexOf(n) });
        }
    }

    public class NetworkAdapter
    {
        private string name;
        public uint InterfaceIndex { get; private set; }
        public string MACAddress { get; private set; }

        public static IEnumerable<NetworkAdapter> GetInstances(ManagementScope scope, string condition)
        {
            return NetworkInterface.GetAllNetworkInterfaces().Select(n => new NetworkAdapter
            {
                name = n.Name,
                InterfaceIndex = IndexOf(n),
                // Like WMI, a disabled adapter reports no MAC address.
                MACAddress = n.OperationalStatus == OperationalStatus.Down ? null : string.Join(":", n.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")))
            });
        }

        public uint Enable()
        {
            return SetLink("up");
        }

        public uint Disable()
        {
            return SetLink("down");
        }

        internal static uint IndexOf(NetworkInterface n)
        {
            return (uint)(n.GetIPProperties().GetIPv4Properties()?.Index ?? 0);
        }

        private uint SetLink(string state)
        {
            using (Process p = Process.Start(new ProcessStartInfo("ip", "link set dev " + name + " " + state) { UseShellExecute = false }))
            {
                p.WaitForExit();
                return (uint)p.ExitCode;
            }
        }
    }
}
