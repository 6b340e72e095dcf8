using System;
using System.IO;
using System.Text;
using Echo.Icron.Requestor;
using Echo.IcronTranslatorServer;
using Echo.Utilities;
using IcronExtender;
using IcronHelper = Echo.IcronTranslatorServerHelper.Helper;

namespace Echo.Tests
{
    /// <summary>
    /// Two extender stand-ins (a LEX and a REX) in a network namespace of the test's own, reached from
    /// this machine through a veth pair, and the Icron translator and requestor that
    /// IcronTranslatorServerHelper builds. LocalMACs.txt names the host's end, so the host broadcasts
    /// into that network only.
    /// </summary>
    internal sealed class UsbExtenders : IDisposable
    {
        public const string HostIP = "10.61.0.1", LexIP = "10.61.0.2", RexIP = "10.61.0.3", NobodyIP = "10.61.0.9";
        public const string LexMac = "020000000A01", RexMac = "020000000A02";
        private static readonly string HostLink = "eic" + System.Diagnostics.Process.GetCurrentProcess().Id + "h", DeviceLink = "eic" + System.Diagnostics.Process.GetCurrentProcess().Id + "d";

        public readonly SingleCommandTranslator Translator;
        public readonly ITranslatorRequestor Requestor;
        private readonly NetworkNamespace network;
        private readonly ExtenderSegment segment;

        public UsbExtenders()
        {
            network = new NetworkNamespace("echo-icron");
            NetworkNamespace.Exec("ip", "link add " + HostLink + " type veth peer name " + DeviceLink + " netns " + network.Name);
            NetworkNamespace.Exec("ip", "addr add " + HostIP + "/24 dev " + HostLink);
            NetworkNamespace.Exec("ip", "link set " + HostLink + " up");
            network.Ip("addr add " + LexIP + "/24 dev " + DeviceLink);
            network.Ip("addr add " + RexIP + "/24 dev " + DeviceLink);
            network.Ip("link set " + DeviceLink + " up");
            // An extender given a new address listens there before the test puts it on the link.
            NetworkNamespace.Exec("ip", "netns exec " + network.Name + " sysctl -qw net.ipv4.ip_nonlocal_bind=1");
            segment = new ExtenderSegment(new[] { new Extender(LexMac, LexIP, true), new Extender(RexMac, RexIP, false) });
            network.Run(segment.Start);

            Directory.CreateDirectory(WelrolorPath.ConfigDirectory);
            File.WriteAllText(WelrolorPath.LocalMACsFilePath, "[{\"Description\":\"" + HostLink + "\",\"MACAddress\":\"02-00-00-00-0A-00\",\"MACType\":\"Ethernet\"}]", Encoding.UTF8);

            ServerOptions options = Broker.Options();
            Translator = IcronHelper.ResolveSingleCommandTranslator(options);
            Requestor = IcronHelper.ResolveCommandRequestorNullLogger(options);
        }

        /// <summary>
        /// The REX stand-in's state.
        /// </summary>
        public Extender Rex { get { return segment.Extenders[1]; } }

        /// <summary>
        /// Puts one more address on the extenders' network, so that it answers pings.
        /// </summary>
        public void AddAddress(string ip)
        {
            network.Ip("addr add " + ip + "/24 dev " + DeviceLink);
        }

        public void Dispose()
        {
            Requestor.Dispose();
            Translator.Dispose();
            segment.Dispose();
            NetworkNamespace.Exec("ip", "link del " + HostLink);
            network.Dispose();
            File.Delete(WelrolorPath.LocalMACsFilePath);
        }
    }
}
