/*
 * Reads facts about the local network interfaces, runs a few Windows operations, and lists the
 * fixed folder and file paths the program uses under one root folder. Every network lookup starts
 * from the non-loopback interfaces that support IPv4, and "first" means first in the order the
 * system returns them. Overloads that take a description pick the first interface whose
 * description contains that text. Repository overloads take that text from an Ethernet entry read
 * from the local MAC file. Enabling adapters and killing process trees go through WMI, shutdown
 * runs the shutdown command, and adapter changes are reported through the static Log event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Echo.Utilities
{
    /// <summary>
    /// Stateless static helpers. The only shared member is the Log event, which
    /// EnableSecondaryNetworkAdapter raises through OnLog.
    /// </summary>
    public class WindowsManagement
    {
        /// <summary>
        /// Static event, so a subscriber receives log entries from every call in the process until
        /// it unsubscribes.
        /// </summary>
        public static event EventHandler Log;

        /// <summary>
        /// Puts two spaces between the assembly name and "v.", followed by the full dotted version
        /// from GetVersion.
        /// </summary>
        public static string GetApplicationTitle(System.Reflection.Assembly assembly)
        {
            return string.Format("{0}  v. {1}", assembly.GetName().Name, GetVersion(assembly));
        }
        public static string GetVersion(System.Reflection.Assembly assembly)
        {
            return assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// First throws InvalidOperationException when the machine has no non-loopback IPv4
        /// interface.
        /// </summary>
        public static string GetLocalMACAddress()
        {
            return GetLocalMACAddresses().First();
        }
        /// <summary>
        /// The description is matched as a substring. If no interface matches, a null interface is
        /// passed on and the GetPhysicalAddress call throws, so callers must pass text that matches
        /// an interface.
        /// </summary>
        public static string GetLocalMACAddress(string description)
        {
            return GetLocalMACAddress(GetIPFourNetworkInterface(description));
        }
        public static string GetLocalMACAddress(System.Net.NetworkInformation.NetworkInterface networkInterface)
        {
            // PhysicalAddress.ToString gives the hex digits with no separators, for example
            // "001A2B3C4D5E".
            string macAddress = networkInterface.GetPhysicalAddress().ToString();
            // Puts a dash before every even character index except 0. Tracing "001A2B3C4D5E":
            // index 2 gives "-1", index 4 gives "-2", and so on, which yields "00-1A-2B-3C-4D-5E".
            // An empty address stays empty.
            macAddress = string.Join(string.Empty, macAddress.Select((x,i) => i > 0 && i % 2 == 0 ? string.Format("-{0}", x) : x.ToString()));
            return macAddress;
        }
        /// <summary>
        /// Each call re-reads the interfaces. Its indices line up with GetLocalIPs and
        /// GetIsDHCPEnabled only while the set of interfaces does not change between calls.
        /// </summary>
        public static List<string> GetLocalMACAddresses()
        {
            List<string> localMACAddresses = new List<string>();

            foreach (System.Net.NetworkInformation.NetworkInterface networkInterface in GetIPFourNetworkInterfaces())
                localMACAddresses.Add(GetLocalMACAddress(networkInterface));

            return localMACAddresses;
        }
        public static string GetLocalMACAddressFromLocalMACRepository(Tracing.ITracer tracer)
        {
            // Only the first entry whose MACType is Ethernet and whose adapter is still present is
            // used. With no such entry, it falls back to the first IPv4 interface on the machine.
            LocalMACRepository localMAC = LocalMACRepository.GetLocalMACsFromFile(tracer).Where(lm => lm.MACType == LocalMACRepository.MACTypeEnum.Ethernet && GetIPFourNetworkInterface(lm.Description) != null).FirstOrDefault();
            // The entry's description is looked up again by substring. If several interfaces
            // contain that text, the MAC comes from the first of them, not necessarily the adapter
            // the entry was written for.
            return localMAC == null ? GetLocalMACAddress() : GetLocalMACAddress(localMAC.Description);
        }

        /// <summary>
        /// Throws when no interfaces exist. Returns null when the first interface has no IPv4
        /// unicast address.
        /// </summary>
        public static System.Net.IPAddress GetLocalIP()
        {
            return GetLocalIPs().First();
        }
        /// <summary>
        /// Like the MAC overload, this needs a matching interface. A null interface makes
        /// GetIPProperties throw.
        /// </summary>
        public static System.Net.IPAddress GetLocalIP(string description)
        {
            return GetLocalIP(GetIPFourNetworkInterface(description));
        }
        /// <summary>
        /// IPv6 addresses are skipped and the first IPv4 unicast address wins. The result is null
        /// when the interface has none.
        /// </summary>
        public static System.Net.IPAddress GetLocalIP(System.Net.NetworkInformation.NetworkInterface networkInterface)
        {
            System.Net.IPAddress localIP = null;

            foreach (System.Net.NetworkInformation.UnicastIPAddressInformation unicastAddress in networkInterface.GetIPProperties().UnicastAddresses)
            {
                if (unicastAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    localIP = unicastAddress.Address;
                    break;
                }
            }

            return localIP;
        }
        /// <summary>
        /// Picks its entry exactly as the MAC lookup does: the first Ethernet entry whose adapter
        /// is present. Otherwise it falls back to GetLocalIP().
        /// </summary>
        public static System.Net.IPAddress GetLocalIPFromLocalMACRepository(Tracing.ITracer tracer)
        {
            LocalMACRepository localMAC = LocalMACRepository.GetLocalMACsFromFile(tracer).Where(lm => lm.MACType == LocalMACRepository.MACTypeEnum.Ethernet && GetIPFourNetworkInterface(lm.Description) != null).FirstOrDefault();
            return localMAC == null ? GetLocalIP() : GetLocalIP(localMAC.Description);
        }
        /// <summary>
        /// An interface without an IPv4 address adds a null entry, so the list can contain nulls
        /// and has one item per IPv4-capable interface.
        /// </summary>
        public static List<System.Net.IPAddress> GetLocalIPs()
        {
            List<System.Net.IPAddress> localIPs = new List<System.Net.IPAddress>();

            foreach (System.Net.NetworkInformation.NetworkInterface networkInterface in GetIPFourNetworkInterfaces())
                localIPs.Add(GetLocalIP(networkInterface));

            return localIPs;
        }

        /// <summary>
        /// Only interfaces that are Up are searched. Gateways of every matching interface are
        /// flattened in order, and the first non-null address is returned. Address family is not
        /// checked, so an IPv6 gateway listed first would be returned. The result is null when
        /// nothing matches.
        /// </summary>
        public static System.Net.IPAddress GetGateway(string description)
        {
            return GetIPFourUPNetworkInterfaces().Where(ni => ni.Description.Contains(description))
                .SelectMany(ni => ni.GetIPProperties().GatewayAddresses).Select(ga => ga == null ? null : ga.Address)
                .Where(ip => ip != null).FirstOrDefault();
        }
        /// <summary>
        /// Unlike the MAC and IP lookups, the entry is not required to match a present adapter.
        /// GetGateway then returns null if no Up interface contains its description.
        /// </summary>
        public static System.Net.IPAddress GetGatewayFromLocalMACRepository(Tracing.ITracer tracer)
        {
            LocalMACRepository localMAC = LocalMACRepository.GetLocalMACsFromFile(tracer).Where(lm => lm.MACType == LocalMACRepository.MACTypeEnum.Ethernet).FirstOrDefault();
            // With no Ethernet entry, null is returned here. There is no fallback
            // to the first interface as in the MAC and IP lookups.
            return localMAC == null ? null : GetGateway(localMAC.Description);
        }

        /// <summary>
        /// Scans every interface, including loopback and the unfiltered list, and returns the IPv4
        /// mask of the unicast address equal to ipAddress. The result is null when nothing matches
        /// or when ipAddress is null, since IPAddress.Equals(null) is false.
        /// </summary>
        public static System.Net.IPAddress GetSubnetMask(System.Net.IPAddress ipAddress)
        {
            foreach (System.Net.NetworkInformation.NetworkInterface networkInterface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (System.Net.NetworkInformation.UnicastIPAddressInformation unicastAddress in networkInterface.GetIPProperties().UnicastAddresses)
                {
                    if (unicastAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && unicastAddress.Address.Equals(ipAddress))
                        return unicastAddress.IPv4Mask;
                }
            }

            return null;
        }
        /// <summary>
        /// Inherits the precondition of GetLocalIP(description). A description with no matching
        /// interface throws instead of returning null.
        /// </summary>
        public static System.Net.IPAddress GetSubnetMask(string description)
        {
            return GetSubnetMask(GetLocalIP(description));
        }
        /// <summary>
        /// A null IP from the repository path reaches GetSubnetMask and yields a null mask.
        /// </summary>
        public static System.Net.IPAddress GetSubnetMaskFromLocalMACRepository(Tracing.ITracer tracer)
        {
            return GetSubnetMask(GetLocalIPFromLocalMACRepository(tracer));
        }

        /// <summary>
        /// Reports the first interface only, and throws InvalidOperationException when there are
        /// none.
        /// </summary>
        public static bool IsDHCPEnabled()
        {
            return GetIsDHCPEnabled().First();
        }
        public static bool IsDHCPEnabled(string description)
        {
            return IsDHCPEnabled(GetIPFourNetworkInterface(description));
        }
        /// <summary>
        /// Reads the IPv4 properties, so the interface must support IPv4. Interfaces from
        /// GetIPFourNetworkInterfaces always do.
        /// </summary>
        public static bool IsDHCPEnabled(System.Net.NetworkInformation.NetworkInterface networkInterface)
        {
            return networkInterface.GetIPProperties().GetIPv4Properties().IsDhcpEnabled;
        }
        public static List<bool> GetIsDHCPEnabled()
        {
            List<bool> isDHCPEnabledFlags = new List<bool>();

            foreach (System.Net.NetworkInformation.NetworkInterface networkInterface in GetIPFourNetworkInterfaces())
                isDHCPEnabledFlags.Add(IsDHCPEnabled(networkInterface));

            return isDHCPEnabledFlags;
        }

        /// <summary>
        /// string.Contains is an ordinal, case-sensitive substring test. An empty description
        /// matches the first interface. The result is null when none match.
        /// </summary>
        public static System.Net.NetworkInformation.NetworkInterface GetIPFourNetworkInterface(string description)
        {
            return GetIPFourNetworkInterfaces().Where(ni => ni.Description.Contains(description)).FirstOrDefault();
        }
        /// <summary>
        /// Narrows the IPv4 list to interfaces whose operational status is Up. Only GetGateway uses
        /// it.
        /// </summary>
        public static List<System.Net.NetworkInformation.NetworkInterface> GetIPFourUPNetworkInterfaces()
        {
            return GetIPFourNetworkInterfaces().Where(ni => ni.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up).ToList();
        }
        /// <summary>
        /// Source list for every lookup in this class except GetSubnetMask(IPAddress). It keeps the
        /// order GetAllNetworkInterfaces returns.
        /// </summary>
        public static List<System.Net.NetworkInformation.NetworkInterface> GetIPFourNetworkInterfaces()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Where((ni) => ni.Supports(System.Net.NetworkInformation.NetworkInterfaceComponent.IPv4) && ni.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback).ToList();
        }

        public static void Reboot(string message, bool force)
        {
            Shutdown(message, true, force);
        }
        public static void Shutdown(string message, bool force)
        {
            Shutdown(message, false, force);
        }
        /// <summary>
        /// Does nothing inside a Docker container. Otherwise it starts the command and returns
        /// without waiting. For reboot with force and the message Update "now", the arguments are
        /// /r /t 0 /f /c "Update 'now'". Double quotes become single quotes so the message cannot
        /// end the quoted /c argument. A null message gives /c "".
        /// </summary>
        private static void Shutdown(string message, bool reboot, bool force)
        {
            if (!DockerContainer.InContainer)
            {
                new System.Diagnostics.Process()
                {
                    StartInfo = new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = "shutdown",
                        Arguments = string.Format("/{0} /t 0 {1} /c \"{2}\"", reboot ? "r" : "s", force ? "/f" : string.Empty, message?.Replace("\"", "'")),
                        Verb = "runas"
                    }
                }.Start();
            }
        }

        /// <summary>
        /// Finds the adapter whose description contains one of the allowed secondary descriptions
        /// and enables or disables it through WMI. It then polls until the change is visible. It
        /// returns the adapter's MAC with dashes, or an empty string when no allowed adapter is
        /// found.
        /// </summary>
        public static string EnableSecondaryNetworkAdapter(Tracing.ITracer tracer, bool enable)
        {
            OnLog(typeof(WindowsManagement).Name, "WindowsManagement", "EnableNetworkAdapter", "{0} Secondary Network Adapter", enable ? "Enabling" : "Disabling");

            string macAddress = string.Empty;
            // Placeholder meaning no adapter matched. It is read only after isSecondaryNIC is set.
            uint interfaceIndex = uint.MaxValue;
            bool isSecondaryNIC = false;

            // The allowed descriptions form a semicolon-separated list and are re-read for each
            // configuration. Only the first entry that the description contains is checked for
            // being non-empty, and the first configuration that passes is used.
            foreach (ROOT.CIMV2.Win32.NetworkAdapterConfiguration configuration in ROOT.CIMV2.Win32.NetworkAdapterConfiguration.GetInstances())
            {
                if (configuration.Description != null && !string.IsNullOrEmpty(LocalNetworkAdapters.GetLocalNetworkAdapters(tracer).AllowedSecondaryInterfaceDescription.Split(';').Where(d => configuration.Description.Contains(d)).FirstOrDefault()))
                {
                    interfaceIndex = configuration.InterfaceIndex;
                    isSecondaryNIC = true;
                    break;
                }
            }

            if (isSecondaryNIC)
            {
                // One scope with privileges enabled serves both the Enable/Disable call and every
                // polling query below.
                System.Management.ManagementScope scope = new System.Management.ManagementScope(System.Management.ManagementPath.DefaultPath, new System.Management.ConnectionOptions() { EnablePrivileges = true });
                bool requestFailed = false;

                foreach (ROOT.CIMV2.Win32.NetworkAdapter networkAdapter in ROOT.CIMV2.Win32.NetworkAdapter.GetInstances(scope, string.Empty))
                {
                    // Configurations and adapters are separate WMI classes. They are joined by
                    // InterfaceIndex, taken from the configuration found above.
                    if (networkAdapter.InterfaceIndex == interfaceIndex)
                    {
                        uint result = 0;

                        if (enable)
                            result = networkAdapter.Enable();
                        else
                        {
                            // The MAC is read before disabling, because the wait loop below treats
                            // an empty MAC as the sign of a disabled adapter. After that, it
                            // cannot be read.
                            macAddress = networkAdapter.MACAddress;
                            result = networkAdapter.Disable();
                        }

                        // The result code is logged. A failure code skips the wait loop that
                        // follows.
                        string resultMessage = GetResultMessage(result);
                        // Codes 0 and 1 are the two success messages in GetResultMessage. Every
                        // other code counts as failed.
                        requestFailed = result != 0 && result != 1;

                        OnLog(typeof(WindowsManagement).Name, "WindowsManagement", "EnableNetworkAdapter", "Result of {0} Secondary Network Adapter: Status Code {1} Message {2}", enable ? "Enabling" : "Disabling", result, resultMessage);

                        break;
                    }
                }

                // Each pass re-queries the adapters, since the instances read earlier do not
                // refresh. The loop ends when the state it expects is observed or the adapter is
                // no longer listed, and it sleeps 100 ms between passes.
                bool addressReleased = requestFailed;

                while (!addressReleased)
                {
                    // Stays false when no adapter with the index is listed in this pass, which
                    // ends the loop below.
                    bool adapterFound = false;

                    foreach (ROOT.CIMV2.Win32.NetworkAdapter networkAdapter in ROOT.CIMV2.Win32.NetworkAdapter.GetInstances(scope, string.Empty))
                    {
                        if (networkAdapter.InterfaceIndex == interfaceIndex)
                        {
                            adapterFound = true;

                            if (enable)
                            {
                                // When enabling, a pass that still sees no MAC leaves
                                // addressReleased false, and the loop tries again.
                                if (string.IsNullOrEmpty(networkAdapter.MACAddress))
                                    break;

                                // When enabling, the returned MAC is the one that appears once the
                                // adapter is up.
                                macAddress = networkAdapter.MACAddress;
                                addressReleased = true;
                            }
                            else
                            {
                                // When disabling, the wait lasts until the adapter stops reporting
                                // a MAC. The value returned is the one captured before Disable.
                                if (!string.IsNullOrEmpty(networkAdapter.MACAddress))
                                    break;

                                addressReleased = true;
                            }

                            break;
                        }
                    }

                    // An adapter that has vanished from the list is treated as done, whichever
                    // direction was requested.
                    if (!adapterFound)
                        addressReleased = true;

                    // Also runs after the final pass, so every call that enters the loop waits at
                    // least 100 ms.
                    System.Threading.Thread.Sleep(100);
                }
            }

            // WMI reports the MAC with colons, so "00:1A:2B:3C:4D:5E" becomes "00-1A-2B-3C-4D-5E",
            // matching the dash form of GetLocalMACAddress. When no adapter matched, it returns
            // string.Empty.
            return macAddress?.Replace(":", "-");
        }
        /// <summary>
        /// Turns an Enable or Disable return code into text for the log. Any code not listed, such
        /// as 99, gives the default message.
        /// </summary>
        private static string GetResultMessage(uint resultCode)
        {
            string resultMessage = "Unknown Error Encountered";

            switch (resultCode)
            {
                case 0: resultMessage = "Successful completion, no reboot required."; break;
                case 1: resultMessage = "Successful completion, reboot required."; break;
                case 64: resultMessage = "Method not supported on this platform."; break;
                case 65: resultMessage = "Unknown failure."; break;
                case 66: resultMessage = "Invalid subnet mask."; break;
                case 67: resultMessage = "An error occurred while processing an instance that was returned."; break;
                case 68: resultMessage = "Invalid input parameter."; break;
                case 69: resultMessage = "More than five gateways specified."; break;
                case 70: resultMessage = "Invalid IP address."; break;
                case 71: resultMessage = "Invalid gateway IP address."; break;
                case 72: resultMessage = "An error occurred while accessing the registry for the requested information."; break;
                case 73: resultMessage = "Invalid domain name."; break;
                case 74: resultMessage = "Invalid host name."; break;
                case 75: resultMessage = "No primary or secondary WINS server defined."; break;
                case 76: resultMessage = "Invalid file."; break;
                case 77: resultMessage = "Invalid system path."; break;
                case 78: resultMessage = "File copy failed."; break;
                case 79: resultMessage = "Invalid security parameter."; break;
                case 80: resultMessage = "Unable to configure TCP / IP service."; break;
                case 81: resultMessage = "Unable to configure DHCP service.For more information, see the Remarks section."; break;
                case 82: resultMessage = "Unable to renew DHCP lease."; break;
                case 83: resultMessage = "Unable to release DHCP lease."; break;
                case 84: resultMessage = "IP not enabled on adapter."; break;
                case 85: resultMessage = "IPX not enabled on adapter."; break;
                case 86: resultMessage = "Frame or network number bounds error."; break;
                case 87: resultMessage = "Invalid frame type."; break;
                case 88: resultMessage = "Invalid network number."; break;
                case 89: resultMessage = "Duplicate network number."; break;
                case 90: resultMessage = "Parameter out of bounds."; break;
                case 91: resultMessage = "Access denied."; break;
                case 92: resultMessage = "Out of memory."; break;
                case 93: resultMessage = "Already exists."; break;
                case 94: resultMessage = "Path, file, or object not found."; break;
                case 95: resultMessage = "Unable to notify service."; break;
                case 96: resultMessage = "Unable to notify DNS service."; break;
                case 97: resultMessage = "Interface not configurable."; break;
                case 98: resultMessage = "Not all DHCP leases could be released or renewed."; break;
                case 100: resultMessage = "DHCP not enabled on adapter."; break;
                case 0x8004A024: resultMessage = "Write lock not enabled."; break;
            }

            return resultMessage;
        }

        /// <summary>
        /// The null-conditional invoke makes logging a no-op when nobody has subscribed. Callers
        /// pass the class name as sender, so subscribers receive a string, not an instance.
        /// </summary>
        private static void OnLog(object sender, string className, string functionName, string message, params object[] args)
        {
            Log?.Invoke(sender, new LogArgs(className, functionName, message, args));
        }
        private static void OnLog(object sender, string className, string functionName, Exception exception)
        {
            Log?.Invoke(sender, new LogArgs(className, functionName, exception));
        }

        /// <summary>
        /// Kills pid and then every descendant, depth first. The children are queried before the
        /// parent is killed, so the list reflects the tree at the moment of the call. Each child is
        /// then handled by the same method.
        /// </summary>
        public static void KillProcessTree(int pid)
        {
            System.Management.ManagementObjectCollection collection = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_Process WHERE ParentProcessID = " + pid).Get();

            // Any failure, such as the process having already exited or no process having that id,
            // is swallowed so that the children are still processed.
            try
            {
                System.Diagnostics.Process p = System.Diagnostics.Process.GetProcessById(pid);

                if (!p.HasExited)
                    p.Kill();
            }
            catch
            {
                // Ignore.
            }

            if (collection != null)
            {
                foreach (System.Management.ManagementObject managementObject in collection)
                {
                    // WMI returns ProcessID as an object, so it is converted to int before the
                    // recursive call.
                    KillProcessTree(Convert.ToInt32(managementObject["ProcessID"]));
                }
            }
        }

        /// <summary>
        /// Carries either a message with format arguments or an exception. Exception is null in the
        /// first form.
        /// </summary>
        public class LogArgs : EventArgs
        {
            public string ClassName { get; private set; }
            public string FunctionName { get; private set; }
            public string Message { get; private set; }
            public object[] Args { get; private set; }
            public Exception Exception { get; private set; }

            public LogArgs(string className, string functionName, string message, params object[] args)
            {
                this.ClassName = className;
                this.FunctionName = functionName;
                this.Message = message;
                this.Args = args;
                this.Exception = null;
            }
            /// <summary>
            /// In the exception form, Message is empty and Args is never assigned, so it stays
            /// null.
            /// </summary>
            public LogArgs(string className, string functionName, Exception exception)
            {
                this.ClassName = className;
                this.FunctionName = functionName;
                this.Message = "";
                this.Exception = exception;
            }
        }
    }

    /// <summary>
    /// Fixed names under one root folder. The properties below combine them into full paths.
    /// </summary>
    public class WelrolorPath
    {
        /// <summary>
        /// Every directory and file path below comes from this root. Changing it moves all of them.
        /// </summary>
        public const string ROOT_DIRECTORY = @"C:\Echo";
        public const string APPLICATION_DIRECTORY_NAME = "application";
        public const string APP_START_DIRECTORY_NAME = "appstart";
        public const string FACTORY_EDID_DIRECTORY_NAME = "factoryedid";
        public const string FIRMWARE_DIRECTORY_NAME = "firmware";
        public const string INVALID_CONFIG_DIRECTORY_NAME = "invalidconfig";
        public const string PENDING_FILE_RENAME_OPERATIONS_DIRECTORY_NAME = "PendingFileRenameOperations";
        public const string WEBSITE_DIRECTORY_NAME = "Website";

        public const string CUSTOM_VERSION_FILE = "cv";
        public const string DEVICE_FILE = "echo.device.config";
        public const string DISPLAY_ARRAY_FILE = "echo.displayarray.config";
        public const string ENTITY_TAGS_FILE = "EntityTags.txt";
        public const string FILE_MANIFEST_FILE = "filemanifest";
        public const string FOLDER_FILE = "echo.folder.config";
        public const string GLOBAL_SETTINGS_FILE = "echo.global.settings";
        public const string HOST_DEVICE_STATE_FILE = "echo.hostdevicestate.config";
        public const string ICRON_STATE = "echo.icronstate.config";
        public const string IGNORED_MACS_FILE = "IgnoredMACs.txt";
        public const string IN_CON_FILE = "incon";
        public const string IP_INFORMATION_FILE = "IPInformation.txt";
        public const string LAYOUT_FILE = "echo.layout.config";
        public const string LICENSE_FILE = "lservrc";
        public const string LOCAL_MACS_FILE = "LocalMACs.txt";
        public const string LOCAL_NETWORK_ADAPTERS_FILE = "LocalNetworkAdapters.txt";
        public const string LOCAL_REDUNDANCY_FILE = "LocalRedundancy.txt";
        public const string MANIFEST_FILE = "manifest";
        public const string TAGS_FILE = "Tags.txt";
        public const string UPDATE_FILE_COPY = "filecopy";
        public const string USER_FILE = "echo.user.config";
        public const string USER_GROUP_FILE = "echo.usergroup.config";

        public const string UPDATE_BACKUP_PREVIOUS_FILE = "Previous.ter";
        public const string UPDATE_BACKUP_CURRENT_FILE = "Current.ter";
        public const string VALIDATE_FILE = "signature.bin";

        #region Directories

        /// <summary>
        /// Expression-bodied properties are recomputed on each access. Declaration order does not
        /// matter, which is why UpdateBackupDirectory can refer to UpdateDirectory declared after
        /// it.
        /// </summary>
        public static string ApplicationDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, APPLICATION_DIRECTORY_NAME);
        public static string AppStartDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, APP_START_DIRECTORY_NAME);
        public static string AutoBackupDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, "autobackup");
        public static string BlueriverDirectory => System.IO.Path.Combine(ApplicationDirectory, "Blueriver");
        public static string BlueriverUpdateDirectory => System.IO.Path.Combine(BlueriverDirectory, "update");
        public static string ChunkDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, "chunk");
        public static string ConfigDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, "config");
        public static string FactoryDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, "factory");
        public static string FactoryEDIDDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, FACTORY_EDID_DIRECTORY_NAME);
        public static string FirmwareDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, FIRMWARE_DIRECTORY_NAME);
        public static string InvalidConfigDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, INVALID_CONFIG_DIRECTORY_NAME);
        public static string LogsDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, "logs");
        public static string MessagesDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, "messages");
        public static string PendingFileRenameOperationsDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, PENDING_FILE_RENAME_OPERATIONS_DIRECTORY_NAME);
        public static string RestoreConfigDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, "restoreconfig");
        /// <summary>
        /// Nested under LogsDirectory, so the path is C:\Echo\logs\security.
        /// </summary>
        public static string SecurityLogsDirectory => System.IO.Path.Combine(LogsDirectory, "security");
        public static string UpdateBackupDirectory => System.IO.Path.Combine(UpdateDirectory, "backup");
        public static string UpdateDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, "update");
        public static string ValidateDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, "validate");
        /// <summary>
        /// The package folders reuse the installed folder names. For example,
        /// C:\Echo\validate\Package\application sits beside C:\Echo\application.
        /// </summary>
        public static string UpdateValidatePackageDirectory => System.IO.Path.Combine(ValidateDirectory, "Package");
        public static string UpdateValidatePackageApplicationDirectory => System.IO.Path.Combine(UpdateValidatePackageDirectory, APPLICATION_DIRECTORY_NAME);
        public static string UpdateValidatePackageAppStartDirectory => System.IO.Path.Combine(UpdateValidatePackageDirectory, APP_START_DIRECTORY_NAME);
        public static string UpdateValidatePackageFactoryEDIDDirectory => System.IO.Path.Combine(UpdateValidatePackageDirectory, FACTORY_EDID_DIRECTORY_NAME);
        public static string UpdateValidatePackageFirmwareDirectory => System.IO.Path.Combine(UpdateValidatePackageDirectory, FIRMWARE_DIRECTORY_NAME);
        public static string UpdateValidatePendingFileRenameOperationsDirectory => System.IO.Path.Combine(UpdateValidatePackageDirectory, PENDING_FILE_RENAME_OPERATIONS_DIRECTORY_NAME);
        public static string UpdateValidatePackageWebsiteDirectory => System.IO.Path.Combine(UpdateValidatePackageDirectory, WEBSITE_DIRECTORY_NAME);
        public static string WebDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, "web");
        public static string WebsiteDirectory => System.IO.Path.Combine(ROOT_DIRECTORY, WEBSITE_DIRECTORY_NAME);

        #endregion

        #region Files

        /// <summary>
        /// Most config files sit under ConfigDirectory. The exceptions are the custom version and
        /// license files in ApplicationDirectory, the incon file directly under the root, and the
        /// files in the update and validate folders.
        /// </summary>
        public static string CustomVersionFilePath => System.IO.Path.Combine(ApplicationDirectory, CUSTOM_VERSION_FILE);
        public static string DeviceFilePath => System.IO.Path.Combine(ConfigDirectory, DEVICE_FILE);
        public static string DisplayArrayFilePath => System.IO.Path.Combine(ConfigDirectory, DISPLAY_ARRAY_FILE);
        public static string EntityTagsFilePath => System.IO.Path.Combine(ConfigDirectory, ENTITY_TAGS_FILE);
        /// <summary>
        /// This manifest lives inside the validate package folder. ManifestFilePath, by contrast,
        /// lives in the update folder.
        /// </summary>
        public static string FileManifestFilePath => System.IO.Path.Combine(UpdateValidatePackageDirectory, FILE_MANIFEST_FILE);
        public static string FolderFilePath => System.IO.Path.Combine(ConfigDirectory, FOLDER_FILE);
        public static string GlobalSettingsFilePath => System.IO.Path.Combine(ConfigDirectory, GLOBAL_SETTINGS_FILE);
        public static string HostDeviceStateFilePath => System.IO.Path.Combine(ConfigDirectory, HOST_DEVICE_STATE_FILE);
        public static string IcronStateFile => System.IO.Path.Combine(ConfigDirectory, ICRON_STATE);
        public static string IgnoredMACsFilePath => System.IO.Path.Combine(ConfigDirectory, IGNORED_MACS_FILE);
        public static string InConFilePath => System.IO.Path.Combine(ROOT_DIRECTORY, IN_CON_FILE);
        public static string IPInformationFilePath => System.IO.Path.Combine(ConfigDirectory, IP_INFORMATION_FILE);
        public static string LayoutFilePath => System.IO.Path.Combine(ConfigDirectory, LAYOUT_FILE);
        public static string LicenseFilePath => System.IO.Path.Combine(ApplicationDirectory, LICENSE_FILE);
        /// <summary>
        /// The file that GetLocalMACsFromFile reads, according to its name. Its entries drive the
        /// repository overloads of the MAC, IP, gateway and subnet lookups.
        /// </summary>
        public static string LocalMACsFilePath => System.IO.Path.Combine(ConfigDirectory, LOCAL_MACS_FILE);
        public static string LocalNetworkAdaptersFilePath => System.IO.Path.Combine(ConfigDirectory, LOCAL_NETWORK_ADAPTERS_FILE);
        public static string LocalRedundancyFilePath => System.IO.Path.Combine(ConfigDirectory, LOCAL_REDUNDANCY_FILE);
        public static string ManifestFilePath => System.IO.Path.Combine(UpdateDirectory, MANIFEST_FILE);
        public static string TagsFilePath => System.IO.Path.Combine(ConfigDirectory, TAGS_FILE);
        public static string UpdateFileCopyPath => System.IO.Path.Combine(ValidateDirectory, UPDATE_FILE_COPY);
        public static string UserFilePath => System.IO.Path.Combine(ConfigDirectory, USER_FILE);
        public static string UserGroupFilePath => System.IO.Path.Combine(ConfigDirectory, USER_GROUP_FILE);

        public static string UpdateBackupPreviousFilePath => System.IO.Path.Combine(UpdateBackupDirectory, UPDATE_BACKUP_PREVIOUS_FILE);
        public static string UpdateBackupCurrentFilePath => System.IO.Path.Combine(UpdateBackupDirectory, UPDATE_BACKUP_CURRENT_FILE);
        /// <summary>
        /// Sits directly in the validate folder, beside the Package subfolder, not inside it.
        /// </summary>
        public static string ValidateFilePath => System.IO.Path.Combine(ValidateDirectory, VALIDATE_FILE);

        #endregion
    }
}
