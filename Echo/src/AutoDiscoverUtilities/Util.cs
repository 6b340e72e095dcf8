using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;

namespace Echo.AutoDiscoverUtilities
{
    public static class Util
    {
        /// <summary>
        /// Switches the local network adapter with this MAC address (any separators) to DHCP, with
        /// netsh as the other Windows network settings are made. Throws when no adapter has the
        /// address or netsh refuses.
        /// </summary>
        public static void EnableDHCP(string macAddress)
        {
            string mac = new string((macAddress ?? string.Empty).Where(Uri.IsHexDigit).ToArray()).ToUpperInvariant();
            NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => mac.Length == 12 && n.GetPhysicalAddress().ToString() == mac);
            if (adapter == null)
            {
                throw new ArgumentException(string.Format("No network adapter has the MAC address {0}", macAddress));
            }

            using (Process netsh = Process.Start(new ProcessStartInfo("netsh", string.Format("interface ip set address name=\"{0}\" source=dhcp", adapter.Name)) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = netsh.StandardOutput.ReadToEnd();
                netsh.WaitForExit();
                if (netsh.ExitCode != 0)
                {
                    throw new InvalidOperationException(output);
                }
            }
        }
    }
}
