/*
 * Static helpers for console logging with UTC timestamps, startup banners, launching child
 * processes, copying and searching directories, renumbering string-keyed rank dictionaries,
 * checking the RabbitMQ server and a VNC service, and parsing serial-port replies from a device.
 * IPInformation validates an IPv4 start/end range against a subnet mask. Its constructor
 * normalizes the addresses, checks their order and the mask shape, derives the network and
 * broadcast addresses, then walks the range, and these steps must run in that order. The address
 * helpers reverse the bytes on little-endian hosts so that a uint compares in the same order as
 * dotted notation.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Net;
using System.Reflection;
using Newtonsoft.Json;
using NLog;
using Echo.Messages;
using Echo.Tracing;
using System.Collections.Generic;
using System.IO;
using System.ServiceProcess;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Serialization;

namespace Echo.Utilities
{
    public class Helpers
    {
        /// <summary>
        /// Prints the message to the console with a UTC timestamp to the millisecond. When a logger
        /// is given, it also logs the message at debug level with the app domain's friendly name as
        /// source.
        /// </summary>
        public static void WriteOutLine(string message, ITracer logger = null)
        {
            Console.WriteLine("{0} {1}", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff"), message);

            if (logger != null)
                logger.Debug(AppDomain.CurrentDomain.FriendlyName, "Main", message);
        }

        public static string GetArgsString()
        {
            // The first element from GetCommandLineArgs is the program's own path, so the result
            // always lists it before the real arguments.
            var cmdArgs = Environment.GetCommandLineArgs();
            return string.Format("Args: {0}", string.Join(", ", cmdArgs));
        }

        /// <summary>
        /// The three banner builders below differ only in the verb. The process name is placed
        /// between the hash runs unchanged.
        /// </summary>
        public static string CreateStartStatement(string processName)
        {
            return string.Format("#################################### STARTING: {0} ####################################", processName);
        }

        public static string CreateStartCompleteStatement(string processName)
        {
            return string.Format("#################################### STARTING DONE: {0} ####################################", processName);
        }

        public static string CreateStopStatement(string processName)
        {
            return string.Format("#################################### STOPPING: {0} ####################################", processName);
        }

        public static string GenerateMultiviewLayoutNameFromDeviceID(string deviceID)
        {
            // Null or empty input falls back to "MV1". Otherwise the last four characters are
            // used, so "ABC12345" gives "MV2345". A non-empty id shorter than four characters
            // makes Substring throw ArgumentOutOfRangeException.
            if (string.IsNullOrEmpty(deviceID))
            {
                return "MV1";
            }
            else
            {
                return string.Format("MV{0}", deviceID.Substring(deviceID.Length - 4, 4));
            }
        }

        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI. UriBuilder.Path keeps escapes such as %20, so the path
                // is unescaped before the file name is stripped to leave the folder.
                UriBuilder uri = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return System.IO.Path.GetDirectoryName(path);
            }
        }

        public static bool IsCore()
        {
            // Returns false when there is no entry assembly or it has no TargetFrameworkAttribute.
            // Otherwise it checks whether the target framework name starts with ".NETCoreApp".
            var frameworkName = System.Reflection.Assembly.GetEntryAssembly()?.GetCustomAttribute<System.Runtime.Versioning.TargetFrameworkAttribute>()?.FrameworkName;
            if (frameworkName == null)
                return false;

            return frameworkName.StartsWith(".NETCoreApp");
        }

        public static string CertificateRootDirectory
        {
            get
            {
                return @"c:\RabbitCertificates";
            }

        }

        public static string ServerKeyFileFullFileName
        {
            get
            {
                // Resolves to the server subfolder under CertificateRootDirectory, for example
                // c:\RabbitCertificates\server\keycert.p12. The client path below follows the same
                // pattern.
                return Path.Combine(CertificateRootDirectory, "server", "keycert.p12");
            }

        }

        public static string ClientKeyFileFullFileName
        {
            get
            {
                return Path.Combine(CertificateRootDirectory, "client", "keycert.p12");
            }

        }

        public static bool RunRabbitProcessAndWaitForExit(string command, string arguments)
        {
            Process proc = new Process();
            // The child gets HOMEDRIVE=C: in its environment. Changing EnvironmentVariables needs
            // UseShellExecute false, which the next line sets.
            proc.StartInfo.EnvironmentVariables["HOMEDRIVE"] = "C:";
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.FileName = command;
            proc.StartInfo.Arguments = arguments;
            // A true result means only that the process started and has exited. The exit code is
            // never checked. Start can return false when no new process is created.
            var started = proc.Start();
            if (!started) return false;
            proc.WaitForExit();
            return true;
        }


        public static bool RunProcessAndWaitForExit(string command, string arguments, Dictionary<string, string> environmentVars = null, bool useShellExecute = true)
        {
            Process proc = new Process();

            // Process.Start rejects a modified environment when shell execute is on. Callers that
            // pass environmentVars must therefore also pass useShellExecute false, or the call
            // throws InvalidOperationException.
            if (environmentVars != null)
            {
                foreach (var kv in environmentVars) proc.StartInfo.EnvironmentVariables[kv.Key] = kv.Value;
            }

            proc.StartInfo.UseShellExecute = useShellExecute;
            proc.StartInfo.FileName = command;
            proc.StartInfo.Arguments = arguments;
            var started = proc.Start();
            if (!started) return false;
            proc.WaitForExit();
            return true;
        }

        public static IxtaRioRS232Translation IxtaRioRS232Translate(string rs232Result)
        {
            return new IxtaRioRS232Translation(rs232Result);
        }

        /// <summary>
        /// Holds one reply line parsed as a tag and a hex byte. The tag chooses which octet of the
        /// IP address, subnet or gateway, or the network mode, the byte belongs to.
        /// </summary>
        public class IxtaRioRS232Translation
        {
            public enum RS232TypeEnum
            {
                None = -1,
                FirstIP = 0x00,
                SecondIP = 0x01,
                ThirdIP = 0x02,
                FourthIP = 0x03,
                FirstSubnet = 0x04,
                SecondSubnet = 0x05,
                ThirdSubnet = 0x06,
                FourthSubnet = 0x07,
                FirstGateway = 0x08,
                SecondGateway = 0x09,
                ThirdGateway = 0x0A,
                FourthGateway = 0x0B,
                NetworkMode = 0x0C,
            }

            public RS232TypeEnum RS232Type = RS232TypeEnum.None;
            public byte Value;

            public IxtaRioRS232Translation(string rs232Result)
            {
                // Expects the form "tag value" separated by a single space. Input "[A1] C0" gives
                // Value 0xC0 (192) and type FirstIP. Fewer than two tokens throws
                // IndexOutOfRangeException, and a value that is not hex throws FormatException.
                var message = rs232Result.Split(' ');
                Value = Convert.ToByte(message[1], 16);
                // The tag is compared in lower case, so "[A1]" and "[a1]" match alike. An unknown
                // tag leaves RS232Type at None, while Value has already been set.
                switch (message[0].ToLower())
                {
                    case "[a1]":
                        RS232Type = RS232TypeEnum.FirstIP;
                        break;
                    case "[a2]":
                        RS232Type = RS232TypeEnum.SecondIP;
                        break;
                    case "[a3]":
                        RS232Type = RS232TypeEnum.ThirdIP;
                        break;
                    case "[a4]":
                        RS232Type = RS232TypeEnum.FourthIP;
                        break;
                    case "[b1]":
                        RS232Type = RS232TypeEnum.FirstSubnet;
                        break;
                    case "[b2]":
                        RS232Type = RS232TypeEnum.SecondSubnet;
                        break;
                    case "[b3]":
                        RS232Type = RS232TypeEnum.ThirdSubnet;
                        break;
                    case "[b4]":
                        RS232Type = RS232TypeEnum.FourthSubnet;
                        break;
                    case "[c1]":
                        RS232Type = RS232TypeEnum.FirstGateway;
                        break;
                    case "[c2]":
                        RS232Type = RS232TypeEnum.SecondGateway;
                        break;
                    case "[c3]":
                        RS232Type = RS232TypeEnum.ThirdGateway;
                        break;
                    case "[c4]":
                        RS232Type = RS232TypeEnum.FourthGateway;
                        break;
                    case "[91]":
                        RS232Type = RS232TypeEnum.NetworkMode;
                        break;
                }
            }
        }

        

        public static void DirectoryCopy(string source, string destination, bool recursive)
        {

            var dir = new DirectoryInfo(source);

            if (!dir.Exists)
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + source);

            // The subdirectory list is taken before the destination is created. If the destination
            // lies inside the source, it is therefore not copied into itself.
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!Directory.Exists(destination))
            {
                Directory.CreateDirectory(destination);
            }

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destination, file.Name);
                // Existing files at the destination are overwritten.
                file.CopyTo(temppath, true);
            }

            if (recursive)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destination, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, recursive);
                }
            }
        }

        public static string GetFilePathFromSubDirectories(string basePath, string file)
        {
            // Searches basePath and every folder below it. The first match in enumeration order
            // wins, and an empty string is returned when nothing matches.
            var matches = Directory.EnumerateFiles(basePath, file, SearchOption.AllDirectories);
            string val = string.Empty;
            if (matches != null && matches.Count() > 0)
                val = Path.Combine(matches.ElementAt(0).Remove(matches.ElementAt(0).LastIndexOf("\\")), file);
            return val;
        }

        /// <summary>
        /// Gives new consecutive ranks that start at the lowest value found in either dictionary,
        /// with sourceItems first and newItems after, each in ascending order. For source {a:3,
        /// b:5} and new {c:1}, the start is 1, so a=1, b=2, c=3. A key in both throws
        /// ArgumentException, and two empty inputs make Min throw InvalidOperationException.
        /// </summary>
        public static Dictionary<string, uint> PlaceAtEnd(Dictionary<string, uint> sourceItems, Dictionary<string, uint> newItems)
        {
            Dictionary<string, uint> items = new Dictionary<string, uint>();

            var maxRank = sourceItems.Concat(newItems).Min(i => i.Value);

            foreach (var i in sourceItems.OrderBy(i => i.Value))
            {
                items.Add(i.Key, maxRank);
                maxRank++;
            }

            foreach (var i in newItems.OrderBy(itm => itm.Value))
            {
                items.Add(i.Key, maxRank);
                maxRank++;
            }

            return items;
        }

        /// <summary>
        /// Closes gaps in the ranks while keeping the lowest value and the order. {a:4, b:9, c:6}
        /// becomes a=4, c=5, b=6. Empty input throws from Min.
        /// </summary>
        public static Dictionary<string, uint> ReOrder(Dictionary<string, uint> items)
        {
            Dictionary<string, uint> newItems = new Dictionary<string, uint>();
            var currentItem = items.Min(v => v.Value);

            foreach (var i in items.OrderBy(i => i.Value))
            {
                newItems.Add(i.Key, currentItem);
                currentItem++;

            }

            return newItems;
        }

        /// <summary>
        /// Moves one key to a new rank and returns only the entries that changed, not the whole
        /// set. For {a:1, b:2, c:3, d:4} and (d,2), the items ranked from 2 up to but not including
        /// 4 move up, giving b=3, c=4, d=2. If the rank is unchanged, the result is empty.
        /// </summary>
        public static Dictionary<string, uint> ReOrderShift(Dictionary<string, uint> items, KeyValuePair<string, uint> item)
        {
            Dictionary<string, uint> newItems = new Dictionary<string, uint>();
            // When the key is missing, FirstOrDefault yields a default pair with Value 0, and the
            // shifts below are measured from rank 0.
            var existingItem = items.FirstOrDefault(i => i.Key == item.Key);

            if (existingItem.Value != item.Value)
            {
                if (existingItem.Value > item.Value)
                {
                    // Moving to a lower rank: items ranked from the target up to but not including
                    // the old rank each move up by one.
                    foreach (var i in items.Where(i => i.Value < existingItem.Value && (item.Value > i.Value) == false))
                    {
                        newItems.Add(i.Key, i.Value + 1);
                    }
                }
                else if (existingItem.Value < item.Value)
                {
                    // Moving to a higher rank: items ranked above the old rank up to and including
                    // the target each move down by one. With (a,3) on {a:1, b:2, c:3}, this gives
                    // b=1, c=2, then a=3.
                    foreach (var i in items.Where(i => i.Value > existingItem.Value && (item.Value < i.Value) == false))
                    {
                        newItems.Add(i.Key, i.Value - 1);
                    }

                }

                newItems.Add(item.Key, item.Value);
            }

            return newItems;
        }

        /// <summary>
        /// The moved items get consecutive ranks from their lowest value, in dictionary order. Each
        /// other item is raised by the number of moved items not yet passed in items' order. For
        /// {a:1, b:2, c:3} with {b:2}: b=2, a=1+1=2, then b is skipped and the shift drops to 0, so
        /// c stays 3.
        /// </summary>
        public static Dictionary<string, uint> ReOrderShift(Dictionary<string, uint> items, Dictionary<string, uint> itemsToMove)
        {
            Dictionary<string, uint> newItems = new Dictionary<string, uint>(items.Count);
            var firstItemToMove = itemsToMove.Min(itm => itm.Value);
            foreach (var itm in itemsToMove)
            {
                newItems.Add(itm.Key, firstItemToMove);
                firstItemToMove++;
            }

            var shifting = (uint)itemsToMove.Count;

            foreach (var itm in items)
            {
                // Contains compares whole pairs, so a match needs the same key and the same value.
                // A moved key listed with a different value is added a second time, and Add throws
                // ArgumentException.
                if (itemsToMove.Contains(itm) == false)
                {
                    newItems.Add(itm.Key, itm.Value + shifting);
                }
                else
                {
                    shifting--;
                }
            }
            return newItems;
        }

        public static bool IsRabbitMQRunning()
        {
            // Get the path of the executable
            var rabbitMQServerPath = Path.GetDirectoryName(
                Helpers.GetFilePathFromSubDirectories(
                    @"C:\Program Files\RabbitMQ Server",
                    "rabbitmq-server.bat"));
            StringBuilder output = new StringBuilder();

            // define the process 
            Process process = new Process()
            {
                StartInfo =
                {

                    FileName = "cmd.exe",
                    Arguments = "/C \"" + rabbitMQServerPath + "\\rabbitmqctl.bat\" status",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false

                }
            };

                //asynchronously read the standard output of the spawned process. 
                //RabbitMQ writes output to StandardError, so we need to capture it into the StringBuilder
                process.OutputDataReceived += (s, e) => { output.Append(e.Data); };
                // DataReceived sends one line at a time without its newline, so the captured text
                // is all lines joined with nothing between them.
                process.ErrorDataReceived += (s, e) => { output.Append(e.Data); };

                process.Start();

                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                // WaitForExit with no timeout also waits until both redirected streams reach end
                // of file, so the buffer is complete when it is read below.
                process.WaitForExit();

                var s1 = output.ToString();

                // The server counts as running only when the output has no "error" in any letter
                // case and contains the exact application and version tuple written in the code.
                return !s1.ToLower().Contains("error") && s1.Contains("{rabbit,\"RabbitMQ\",\"3.6.12\"}");
        }

        public static string GetVersion(string cvFile)
        {
            string version = "0.0.0.0";

            if (File.Exists(cvFile))
            {
                using (StreamReader sr = new StreamReader(cvFile))
                {
                    version = sr.ReadLine();
                }
            }

            return version;
        }

        public static bool VNCFileExists()
        {
            // Checks the root of each removable drive for a file with that exact name. Fixed and
            // network drives are ignored.
            foreach (DriveInfo di in DriveInfo.GetDrives())
            {
                if (di.DriveType == DriveType.Removable)
                {
                    if (File.Exists(Path.Combine(di.Name, "WelrolorVNCSupport")))
                        return true;
                }
            }
            return false;
        }

        public static bool IsVncServiceRunning()
        {
            // Any exception, such as the service not being installed, counts as not running.
            using (var sc = new ServiceController("tvnserver"))
            {
                try
                {
                    // we don't care what it's status is, if it's blowing up then it's not running
                    if (sc.Status == ServiceControllerStatus.Running)
                        return true;

                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        public static bool StartVNC()
        {
            if (IsVncServiceRunning())
                return true;

            using (var sc = new ServiceController("tvnserver"))
            {
                sc.Start();
                // Waits up to 15 seconds. If that time runs out, WaitForStatus throws instead of
                // the method returning false, so true means the service is running.
                sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(15));
            }

            return true;

        }

        public static bool StopVNC()
        {
            if (!IsVncServiceRunning())
                return true;
            using (var sc = new ServiceController("tvnserver"))
            {
                sc.Stop();
                // Same 15-second wait as StartVNC. A service that has not stopped by then raises a
                // timeout exception.
                sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(15));
            }

            return true;
        }

        /// <summary>
        /// Returns the multiple of m nearest to n. For n=13, m=4, q=3 gives candidates 12 and 16,
        /// and 12 is chosen. A tie such as n=14 goes to the second candidate, 16. For n=-13, q is
        /// truncated to -3 and the candidates are -12 and -16, so -12 is chosen. m=0 throws
        /// DivideByZeroException.
        /// </summary>
        public static int FindClosestNumber(int n, int m)
        {
            // Find quotient
            int q = (int)(n / m);

            // 1st possible closest number
            int n1 = m * q;

            // 2nd possible closest number
            int n2 = (n * m) > 0 ?
                        (m * (q + 1)) : (m * (q - 1));

            // if true, then n1 is the 
            // required closest number
            if (Math.Abs(n - n1) < Math.Abs(n - n2))
                return n1;

            // else n2 is the required 
            // closest number
            return n2;
        }

        public static bool DeviceFoundAndConnected(List<DeviceObject> devices, string device_id)
        {
            try
            {
                if (devices == null || string.IsNullOrEmpty(device_id))
                    return false;

                // Compares IDs in upper case so the match ignores letter case. A null DeviceID on
                // any device checked throws, and the catch below turns that into false.
                var ixtaRioStatusOfConnected = devices.FirstOrDefault(x => x.DeviceID.ToUpper() == device_id.ToUpper());
                if (ixtaRioStatusOfConnected == null)
                    return false;

                // Only a found device in the CONNECTED state returns true.
                return ixtaRioStatusOfConnected.DeviceState == Echo.Messages.Enums.DeviceState.CONNECTED;
            }
            catch (Exception)
            {
                return false;
            }
        }


    }

    public class IPInformation
    {
        public string StartIP { get; private set; }
        public string EndIP { get; private set; }
        public string Subnet { get; private set; }
        public string Gateway { get; private set; }
        public string Network { get; private set; }
        public string Broadcast { get; private set; }
        public int NumberOfIPs { get; private set; }

        /// <summary>
        /// An empty startIP gives a blank configuration with no validation, and null subnet or
        /// gateway is stored as empty. Otherwise every address must parse, the end must not be
        /// below the start, the mask must be contiguous, and the range must avoid the network and
        /// broadcast addresses. Any failure throws IPInformationException.
        /// </summary>
        public IPInformation(string startIP, string endIP, string subnet, string gateway)
        {
            NumberOfIPs = 0;

            if (string.IsNullOrEmpty(startIP))
            {
                StartIP = string.Empty;
                EndIP = string.Empty;
                Subnet = string.IsNullOrEmpty(subnet) ? string.Empty : subnet;
                Gateway = string.IsNullOrEmpty(gateway) ? string.Empty : gateway;

                Network = string.Empty;
                Broadcast = string.Empty;
            }
            else
            {
                StartIP = ValidateAddress(startIP);
                EndIP = ValidateAddress(endIP);
                Subnet = ValidateAddress(subnet);
                Gateway = ValidateAddress(gateway);

                ValidateStartEnd(StartIP, EndIP);
                ValidateSubnet(Subnet);

                // Network and broadcast are derived from StartIP and the mask. ValidateRange
                // compares against them, so it must run after these two lines.
                Broadcast = GetBroadcastAddress(IPAddress.Parse(StartIP), IPAddress.Parse(Subnet)).ToString();
                Network = GetNetworkAddress(IPAddress.Parse(StartIP), IPAddress.Parse(Subnet)).ToString();

                ValidateRange();
            }
        }

        private string ValidateAddress(string address)
        {
            IPAddress ipAddress;
            if (!IPAddress.TryParse(address, out ipAddress))
            {
                throw new IPInformationException(string.Format("Address of '{0}' is Invalid.", address));
            }
            else
            {
                // Returns the parser's canonical form, so the stored strings match what UIntToIP
                // produces during the range walk.
                return ipAddress.ToString();
            }
        }

        public bool InRange(string ip)
        {
            return InRange(ip, StartIP, EndIP);
        }

        public static bool InRange(string ip, string startIP, string endIP)
        {
            IPAddress address;
            IPAddress startAddress;
            IPAddress endAddress;
            // Each string is checked for presence and parsability first, so bad input returns
            // false instead of throwing.
            if (string.IsNullOrEmpty(ip)
                || !IPAddress.TryParse(ip, out address)
                || string.IsNullOrEmpty(startIP)
                || !IPAddress.TryParse(startIP, out startAddress)
                || string.IsNullOrEmpty(endIP)
                || !IPAddress.TryParse(endIP, out endAddress))
            {
                return false;
            }
            else
            {
                address = IPAddress.Parse(ip);
                byte[] addressBytes = address.GetAddressBytes();

                startAddress = IPAddress.Parse(startIP);
                byte[] startAddressBytes = startAddress.GetAddressBytes();

                endAddress = IPAddress.Parse(endIP);
                byte[] endAddressBytes = endAddress.GetAddressBytes();

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(addressBytes);

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(startAddressBytes);

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(endAddressBytes);

                uint checkAddress = BitConverter.ToUInt32(addressBytes, 0);
                uint startAddressUInt = BitConverter.ToUInt32(startAddressBytes, 0);
                uint endAddressUInt = BitConverter.ToUInt32(endAddressBytes, 0);

                return checkAddress >= startAddressUInt && checkAddress <= endAddressUInt;
            }
        }

        public void ValidateRange()
        {
            NumberOfIPs = 0;

            uint currentAddress = IPToUInt(StartIP);

            while (true)
            {
                var ip = UIntToIP(currentAddress);

                if (ip == Network.ToString())
                {
                    throw new IPInformationException(string.Format("IP Range extends outside of Subnet Mask."));
                }
                else if (ip == Broadcast.ToString())
                {
                    throw new IPInformationException(string.Format("IP Range extends outside of Subnet Mask."));
                }

                NumberOfIPs++;

                if (ip == EndIP.ToString())
                    break;

                currentAddress++;
            }
        }

        /// <summary>
        /// Reads the first four address bytes in host order after the reversal. The values assume
        /// IPv4 input.
        /// </summary>
        public static uint IPToUInt(string ip)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ip, out address))
            {
                throw new IPInformationException(ip + " is not a valid IP Address");
            }
            else
            {
                byte[] bytes = address.GetAddressBytes();

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(bytes);

                return BitConverter.ToUInt32(bytes, 0);
            }
        }

        public static string UIntToIP(uint ipUInt)
        {
            string ip = string.Empty;

            byte[] bytes = BitConverter.GetBytes(ipUInt);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            IPAddress address;
            if (!IPAddress.TryParse(string.Join(".", bytes.Select(b => b.ToString())), out address))
            {
                throw new IPInformationException(string.Format("{0} is not a valid IP Address", ipUInt));
            }
            else
            {
                return address.ToString();
            }
        }

        public static string IncrementIPAddress(string ipAddress, int offset)
        {
            string adjusted = string.Empty;
            uint address = IPToUInt(ipAddress);

            if (offset < 0)
                address -= (uint)Math.Abs(offset);
            else
                address += (uint)Math.Abs(offset);

            try
            {
                adjusted = UIntToIP(address);
            }
            catch (IPInformationException)
            {
                throw new IPInformationException(string.Format("{0} cannot be {1} by {2} and remain a valid IP", ipAddress, offset < 0 ? "decremented" : "incremented", Math.Abs(offset)));
            }

            IPAddress newAddress;
            if (!IPAddress.TryParse(adjusted, out newAddress))
            {
                throw new IPInformationException(string.Format("{0} cannot be {1} by {2} and remain a valid IP", ipAddress, offset < 0 ? "decremented" : "incremented", Math.Abs(offset)));
            }

            return newAddress.ToString();
        }

        /// <summary>
        /// Compares the two addresses numerically. Equal addresses return ipTwo, and unparsable
        /// input throws FormatException from Parse.
        /// </summary>
        public static string GetGreaterAddress(string ipOne, string ipTwo)
        {
            var ip1 = IPAddress.Parse(ipOne);
            var ip2 = IPAddress.Parse(ipTwo);

            byte[] ipOneBytes = ip1.GetAddressBytes();
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ipOneBytes);

            byte[] ipTwoBytes = ip2.GetAddressBytes();

            if (BitConverter.IsLittleEndian)
                Array.Reverse(ipTwoBytes);

            uint ipOneUInt = BitConverter.ToUInt32(ipOneBytes, 0);
            uint ipTwoUInt = BitConverter.ToUInt32(ipTwoBytes, 0);

            if (ipOneUInt > ipTwoUInt)
            {
                return ipOne;
            }
            else
            {
                return ipTwo;
            }
        }

        public static void ValidateStartEnd(string startIP, string endIP)
        {
            var startIPaddress = IPAddress.Parse(startIP);
            var endIPaddress = IPAddress.Parse(endIP);


            byte[] startIPaddressBytes = startIPaddress.GetAddressBytes();
            if (BitConverter.IsLittleEndian)
                Array.Reverse(startIPaddressBytes);
            UInt32 startIPaddressValue = BitConverter.ToUInt32(startIPaddressBytes, 0);

            byte[] endIPaddressBytes = endIPaddress.GetAddressBytes();
            if (BitConverter.IsLittleEndian)
                Array.Reverse(endIPaddressBytes);
            UInt32 endIPaddressValue = BitConverter.ToUInt32(endIPaddressBytes, 0);


            if (endIPaddressValue < startIPaddressValue)
            {
                throw new IPInformationException("EndIP must be greater than or equal to StartIP.");
            }
        }

        public static void ValidateSubnet(string subnetAddress)
        {
            IPAddress address;
            if (!IPAddress.TryParse(subnetAddress, out address))
            {
                throw new IPInformationException(string.Format("Subnet of '{0}' is an Invalid Subnet.", subnetAddress));
            }

            string subnetMask = "";

            byte[] bytes = address.GetAddressBytes();

            foreach (var b in bytes)
            {
                subnetMask += Convert.ToString(b, 2).PadLeft(8, '0');
            }

            int firstZeroPosition = subnetMask.IndexOf('0');

            if (firstZeroPosition > -1 && firstZeroPosition < subnetMask.LastIndexOf('1'))
            {
                throw new IPInformationException(string.Format("Subnet of '{0}' is an Invalid Subnet.", address));
            }
        }

        public static IPAddress GetBroadcastAddress(IPAddress address, IPAddress subnet)
        {
            if (address == null || subnet == null)
            {
                return null;
            }

            byte[] addressBytes = address.GetAddressBytes();
            byte[] subnetBytes = subnet.GetAddressBytes();

            byte[] broadcast = new byte[addressBytes.Length];
            for (int i = 0; i < broadcast.Length; i++)
            {
                broadcast[i] = (byte)(addressBytes[i] | (subnetBytes[i] ^ 255));
            }
            return new IPAddress(broadcast);
        }

        public IPAddress GetNetworkAddress(IPAddress address, IPAddress subnet)
        {
            if (address == null || subnet == null)
            {
                return null;
            }

            byte[] addressBytes = address.GetAddressBytes();
            byte[] subnetBytes = subnet.GetAddressBytes();

            byte[] broadcast = new byte[addressBytes.Length];
            for (int i = 0; i < broadcast.Length; i++)
            {
                broadcast[i] = (byte)(addressBytes[i] & (subnetBytes[i]));
            }
            return new IPAddress(broadcast);
        }

        /// <summary>
        /// Thrown for every validation and conversion failure in IPInformation, so callers can
        /// catch one type for bad address input.
        /// </summary>
        public class IPInformationException : Exception
        {
            public IPInformationException(string message) : base(message) { }
            public IPInformationException(string message, Exception innerException) : base(message, innerException) { }
        }

    }
}
