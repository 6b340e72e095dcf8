using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Echo.Utilities;
using Echo.Utilities.FileMessage;
using Xunit;

namespace Echo.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void OrdersAreRenumberedWithoutGaps()
        {
            var items = new Dictionary<string, uint> { { "a", 1 }, { "b", 2 }, { "c", 3 }, { "d", 4 } };

            Assert.Equal(new Dictionary<string, uint> { { "a", 3 }, { "b", 4 }, { "c", 5 } }, Helpers.ReOrder(new Dictionary<string, uint> { { "c", 9 }, { "a", 3 }, { "b", 7 } }));
            Assert.Equal(new Dictionary<string, uint> { { "b", 3 }, { "c", 4 }, { "d", 2 } }, Helpers.ReOrderShift(items, new KeyValuePair<string, uint>("d", 2)));
            Assert.Equal(new Dictionary<string, uint> { { "b", 1 }, { "c", 2 }, { "a", 3 } }, Helpers.ReOrderShift(items, new KeyValuePair<string, uint>("a", 3)));
            Assert.Empty(Helpers.ReOrderShift(items, new KeyValuePair<string, uint>("b", 2)));
            Assert.Equal(new Dictionary<string, uint> { { "a", 1 }, { "b", 2 }, { "c", 3 } },
                Helpers.PlaceAtEnd(new Dictionary<string, uint> { { "b", 5 }, { "a", 2 } }, new Dictionary<string, uint> { { "c", 1 } }));
        }

        [Fact]
        public void AddressRangesKnowTheirNetwork()
        {
            var range = new IPInformation("192.168.1.10", "192.168.1.20", "255.255.255.0", "192.168.1.1");

            Assert.Equal("192.168.1.0", range.Network);
            Assert.Equal("192.168.1.255", range.Broadcast);
            Assert.Equal(11, range.NumberOfIPs);
            Assert.True(range.InRange("192.168.1.20"));
            Assert.False(range.InRange("192.168.1.21"));
            Assert.False(IPInformation.InRange("not an address", "10.0.0.1", "10.0.0.9"));
            Assert.Throws<IPInformation.IPInformationException>(() => new IPInformation("10.0.0.250", "10.0.1.5", "255.255.255.0", "10.0.0.1"));
            Assert.Equal(Tuple.Create(5, 5, 5, 5), RectangleOperations.Intersect(Tuple.Create(0, 0, 10, 10), Tuple.Create(5, 5, 10, 10)));
            Assert.Equal(Tuple.Create(0, 0, 0, 0), RectangleOperations.Intersect(Tuple.Create(0, 0, 10, 10), Tuple.Create(20, 0, 5, 5)));
        }

        [Fact]
        public void RedundancyAndAdapterFilesGetTheirDefaults()
        {
            Directory.CreateDirectory(WelrolorPath.ConfigDirectory);
            File.Delete(WelrolorPath.LocalNetworkAdaptersFilePath);
            File.Delete(WelrolorPath.LocalRedundancyFilePath);

            Assert.Equal("E2200;I217;Realtek", LocalNetworkAdapters.GetLocalNetworkAdapters(null).AllowedPrimaryInterfaceDescription);
            Assert.Contains("Broadcom;Realtek;I210", File.ReadAllText(WelrolorPath.LocalNetworkAdaptersFilePath));
            Assert.False(LocalRedundancy.GetLocalRedundancy(null).Redundancy);

            LocalRedundancy.WriteLocalRedundancy(new LocalRedundancy(true, "10.0.0.2", "10.0.0.3"));
            LocalRedundancy saved = LocalRedundancy.GetLocalRedundancy(null);
            Assert.Equal("True 10.0.0.2 10.0.0.3", string.Join(" ", saved.Redundancy, saved.PrimaryAddress, saved.RedundantAddress));
            File.Delete(WelrolorPath.LocalRedundancyFilePath);
        }

        [Fact]
        public void LocalMACsComeFromTheAllowedAdapter()
        {
            // This machine's adapter: the one with the default route, its MAC and address as Linux reports them.
            string adapter = File.ReadLines("/proc/net/route").Skip(1).Select(l => l.Split('\t')).First(f => f[1] == "00000000")[0];
            string mac = File.ReadAllText("/sys/class/net/" + adapter + "/address").Trim().ToUpper().Replace(':', '-');
            string ip = Regex.Match(Run("ip", "-4 -o addr show dev " + adapter), @"inet ([\d.]+)/").Groups[1].Value;
            Directory.CreateDirectory(WelrolorPath.ConfigDirectory);
            File.WriteAllText(WelrolorPath.LocalNetworkAdaptersFilePath, "{\"AllowedPrimaryInterfaceDescription\":\"nothing-here;" + adapter + "\"}");
            File.Delete(WelrolorPath.LocalMACsFilePath);
            try
            {
                LocalMACRepository local = Assert.Single(LocalMACRepository.GetLocalMACsFromFile(null));
                Assert.Equal(adapter + " " + mac, local.Description + " " + local.MACAddress);
                Assert.Contains(mac, File.ReadAllText(WelrolorPath.LocalMACsFilePath));
                Assert.Equal(mac, WindowsManagement.GetLocalMACAddressFromLocalMACRepository(null));
                Assert.Equal(ip, WindowsManagement.GetLocalIPFromLocalMACRepository(null).ToString());

                // A stored adapter that is gone is passed over.
                File.WriteAllText(WelrolorPath.LocalMACsFilePath, Newtonsoft.Json.JsonConvert.SerializeObject(new[] { new LocalMACRepository("gone", "00-11-22-33-44-55", LocalMACRepository.MACTypeEnum.Ethernet), local }));
                Assert.Equal(mac, WindowsManagement.GetLocalMACAddressFromLocalMACRepository(null));
                Assert.Equal(ip, WindowsManagement.GetLocalIPFromLocalMACRepository(null).ToString());
            }
            finally
            {
                File.Delete(WelrolorPath.LocalMACsFilePath);
                File.Delete(WelrolorPath.LocalNetworkAdaptersFilePath);
            }
        }

        [Fact]
        public void FileQueueGivesMessagesOldestFirst()
        {
            for (int i = 1; i <= 4; i++)
            {
                FileCommunication.Write("test-queue", new FileMessageBase("tester", i, "message " + i), clearQueue: i == 1);
                Thread.Sleep(20);
            }

            List<FileMessageBaseArgs> messages = FileCommunication.GetMessages("test-queue");
            Assert.Equal(new[] { "message 1", "message 2", "message 3", "message 4" }, messages.Select(m => m.Message.Message));
            FileCommunication.DeleteMessage("test-queue", messages[0].MessageName);
            Assert.Equal(new[] { 2, 3, 4 }, FileCommunication.GetMessages("test-queue").Select(m => m.Message.MessageType));
            FileCommunication.ClearQueue("test-queue");
        }

        [Fact]
        public void WatchedFileQueueDeliversEachWrittenMessageOnce()
        {
            FileCommunication.ClearQueue("watched-queue");
            var received = new List<string>();
            using (var queue = new FileCommunication("watched-queue"))
            {
                queue.MessageEvent += (sender, e) => { lock (received) received.Add(e.Message?.Message); };
                for (int i = 1; i <= 3; i++)
                {
                    FileCommunication.Write("watched-queue", new FileMessageBase("tester", i, "message " + i));
                    Thread.Sleep(20);
                }
                Broker.WaitFor(() => { lock (received) return received.Count >= 3; });
                // Room for a late duplicate to show.
                Thread.Sleep(300);
            }

            Assert.Equal(new[] { "message 1", "message 2", "message 3" }, received);
        }

        [Fact]
        public void FirmwareFilesArePickedByVersionAndDeviceType()
        {
            foreach (string folder in new[] { WelrolorPath.FirmwareDirectory, WelrolorPath.BlueriverUpdateDirectory })
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            foreach (string file in new[] { "1.2.0/RX_1.2.0.bin", "1.2.0/TX_1.2.0.bin", "1.3.1/RX_1.3.1.bin" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(WelrolorPath.FirmwareDirectory, file)));
                File.WriteAllText(Path.Combine(WelrolorPath.FirmwareDirectory, file), file);
            }

            Assert.Equal(new[] { "1.2.0", "1.3.1" }, Firmware.GetVersions().OrderBy(v => v));
            Firmware.CopyVersion("1.2.0");
            Assert.Equal("TX_1.2.0.bin", Firmware.GetFirmwareFile("1.2.0", Firmware.DeviceType.TX));
            Assert.Equal("RX_1.2.0.bin", Firmware.GetFirmwareFile("1.2.0", Firmware.DeviceType.RX));
            Assert.Throws<Firmware.FirmwareException>(() => Firmware.GetFirmwareFile("1.3.1", Firmware.DeviceType.RX));
        }

        private static string Run(string file, string args)
        {
            using (var process = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }

    /// <summary>
    /// Mono keeps a registry of its own. The base key is made first (the other RegistryManagement's
    /// static constructor does), as Utilities.RegistryManagement only opens it.
    /// </summary>
    public class RegistryManagementTests
    {
        public RegistryManagementTests()
        {
            Assert.NotNull(Echo.Utilities.Registry.RegistryManagement.GetKey(Echo.Utilities.Registry.RegistryManagement.Key.Update));
        }

        [Fact]
        public void StartupMessageAndUpdateVersionAreKept()
        {
            RegistryManagement.DeleteStartupKey();
            RegistryManagement.WriteStartupMessage("ignored: no startup key");
            Assert.False(RegistryManagement.StartupExists);

            RegistryManagement.GetStartupKey(true);
            RegistryManagement.WriteStartupMessage("Starting services");
            Assert.Equal("Starting services", RegistryManagement.GetStartupKey(false).GetValue("Message"));
            RegistryManagement.DeleteStartupKey();
            Assert.Null(RegistryManagement.GetStartupKey(false));

            Echo.Utilities.Registry.RegistryManagement.Version = 7;
            Assert.Equal(7, Echo.Utilities.Registry.RegistryManagement.Version);
            Assert.Equal(7, RegistryManagement.GetUpdateKey(2).GetValue("Version"));
        }
    }
}
