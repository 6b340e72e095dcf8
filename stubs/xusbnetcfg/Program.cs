// Stand-in for the vendor's xusbnetcfg.exe command-line tool (USB extender configuration), which can't be
// had here, for development and tests. Supports "ping <ip>" and "request_device_info <ip>" only.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Xusbnetcfg
{
    public static class Program
    {
        private const int Port = 6137;
        private const uint Magic = 0xA2F4032F;
        private const int DeviceInfoLength = 10 + 108;

        public static int Main(string[] args)
        {
            IPAddress target;
            if (args.Length != 2 || !IPAddress.TryParse(args[1], out target) || target.AddressFamily != AddressFamily.InterNetwork)
                return Usage();
            if (args[0] == "ping")
                return Ping(target);
            if (args[0] == "request_device_info")
                return RequestDeviceInfo(target);
            return Usage();
        }

        private static int Usage()
        {
            Console.WriteLine("Usage: xusbnetcfg.exe ping <ip>");
            Console.WriteLine("       xusbnetcfg.exe request_device_info <ip | 255.255.255.255>");
            return 2;
        }

        private static int Ping(IPAddress target)
        {
            using (var client = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                int id = Send(client, target);
                if (Collect(client, id).Count > 0)
                {
                    Console.WriteLine("Device responded with an Acknowledge.");
                    return 0;
                }
                Console.WriteLine("No response from device.");
                return 1;
            }
        }

        private static int RequestDeviceInfo(IPAddress target)
        {
            bool isBroadcast = target.Equals(IPAddress.Broadcast);
            IPAddress bind = IPAddress.Any;
            if (isBroadcast)
            {
                string local = Environment.GetEnvironmentVariable("XUSBNETCFG_BIND");
                if (string.IsNullOrEmpty(local) || !IPAddress.TryParse(local, out bind))
                {
                    Console.WriteLine("XUSBNETCFG_BIND is not set");
                    return 2;
                }
            }
            using (var client = new UdpClient(new IPEndPoint(bind, 0)))
            {
                client.EnableBroadcast = isBroadcast;
                int id = Send(client, target);
                var seen = new HashSet<string>();
                var text = new StringBuilder();
                foreach (byte[] reply in Collect(client, id))
                {
                    string mac = BitConverter.ToString(reply, 10, 6).Replace("-", ":");
                    if (!seen.Add(mac)) continue;
                    var ip = new IPAddress(new[] { reply[16], reply[17], reply[18], reply[19] });
                    text.Append("Device with MAC = ").Append(mac).Append(Environment.NewLine);
                    text.Append("IP = ").Append(ip).Append(Environment.NewLine);
                    text.Append("Mode = ").Append(reply[20] == 1 ? "Static" : "DHCP").Append(Environment.NewLine);
                    text.Append("Version = ").Append(reply[21]).Append(Environment.NewLine);
                    text.Append("Stylus version = ").Append(Text(reply, 22)).Append(Environment.NewLine);
                    text.Append("Host version = ").Append(Text(reply, 54)).Append(Environment.NewLine);
                    text.Append("Icron version = ").Append(Text(reply, 86)).Append(Environment.NewLine);
                }
                Console.Write(text.ToString());
                return 0;
            }
        }

        // Sends a device information request (version 0, command 0x00) and returns its message id.
        private static int Send(UdpClient client, IPAddress target)
        {
            int id = new Random().Next(1, int.MaxValue);
            var frame = new byte[10];
            BitConverter.GetBytes(Magic).CopyTo(frame, 0);
            BitConverter.GetBytes(id).CopyTo(frame, 4);
            client.Send(frame, frame.Length, new IPEndPoint(target, Port));
            return id;
        }

        // Device information replies carrying the message id, received within 1 s.
        private static List<byte[]> Collect(UdpClient client, int id)
        {
            var replies = new List<byte[]>();
            DateTime end = DateTime.UtcNow.AddSeconds(1);
            while (true)
            {
                int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                if (left <= 0) break;
                client.Client.ReceiveTimeout = left;
                byte[] data;
                var from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    data = client.Receive(ref from);
                }
                catch (SocketException e)
                {
                    if (e.SocketErrorCode == SocketError.TimedOut) break;
                    continue;
                }
                if (data.Length >= DeviceInfoLength && BitConverter.ToUInt32(data, 0) == Magic
                    && BitConverter.ToInt32(data, 4) == id && data[8] == 0 && data[9] == 0x01)
                    replies.Add(data);
            }
            return replies;
        }

        private static string Text(byte[] data, int offset)
        {
            int end = offset;
            while (end < offset + 32 && data[end] != 0) end++;
            return Encoding.ASCII.GetString(data, offset, end - offset);
        }
    }
}
