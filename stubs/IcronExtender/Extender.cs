// Stand-in for a USB-over-IP extender device (Icron), which can't be had here, for development and tests.
// Holds the state of one extender and answers the binary UDP request frames (no sockets here).
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace IcronExtender
{
    public class Extender
    {
        public const int Port = 6137;
        public const uint Magic = 0xA2F4032F;
        public const int HeaderLength = 10;
        public const int MaxPaired = 7;

        private readonly object sync = new object();
        private readonly byte[] mac;
        private readonly List<string> paired = new List<string>();
        private readonly string initialIp;

        public Extender(string macHex12, string ip, bool lex)
        {
            if (macHex12 == null || macHex12.Length != 12)
                throw new ArgumentException("MAC must be 12 hex digits", "macHex12");
            mac = ParseMac(macHex12);
            MacAddress = macHex12.ToUpperInvariant();
            initialIp = IPAddress.Parse(ip).ToString();
            IsLex = lex;
            StylusVersion = "1.0.0";
            HostVersion = "1.0.0";
            IcronVersion = "1.0.0";
            VersionNumber = 1;
            Restore();
        }

        public string MacAddress { get; private set; }
        public bool IsLex { get; private set; }
        public string IP { get; private set; }
        public string Mask { get; private set; }
        public string Gateway { get; private set; }
        public bool IsStatic { get; private set; }
        public byte FilterStrategy { get; private set; }
        public IReadOnlyList<string> Paired { get { lock (sync) return paired.ToArray(); } }
        public byte VersionNumber { get; private set; }
        public string StylusVersion { get; private set; }
        public string HostVersion { get; private set; }
        public string IcronVersion { get; private set; }

        // Returns the reply frame for a request frame, or null for a frame that names another
        // extender's MAC (a device does not answer those).
        public byte[] Answer(byte[] request)
        {
            lock (sync)
            {
                if (request == null || request.Length < 8)
                    return Header(0, 0, 0x08);
                int id = BitConverter.ToInt32(request, 4);
                if (request.Length < HeaderLength || BitConverter.ToUInt32(request, 0) != Magic)
                    return Nack(id);
                byte version = request[8];
                byte command = request[9];
                int payload = request.Length - HeaderLength;

                if (version == 0 && command == 0x00)
                    return DeviceInformation(id);
                if (version == 17 && command == 0x11)
                {
                    if (OtherMac(request, payload)) return null;
                    if (!OwnMac(request, payload)) return Nack(id);
                    paired.Clear();
                    return Ack(id);
                }
                if (version != 3)
                    return Nack(id);
                switch (command)
                {
                    case 0x00:
                        return ExtendedInformation(id);
                    case 0x0D:
                        return ConfigurationInformation(id);
                    case 0x07:
                        if (OtherMac(request, payload)) return null;
                        if (payload < 18 || !OwnMac(request, payload)) return Nack(id);
                        IP = ReadIp(request, HeaderLength + 6);
                        Mask = ReadIp(request, HeaderLength + 10);
                        Gateway = ReadIp(request, HeaderLength + 14);
                        IsStatic = true;
                        return Ack(id);
                    case 0x06:
                        if (OtherMac(request, payload)) return null;
                        if (!OwnMac(request, payload)) return Nack(id);
                        IP = initialIp;
                        IsStatic = false;
                        return Ack(id);
                    case 0x02:
                    case 0x12:
                    {
                        if (payload < 6) return Nack(id);
                        string other = MacHex(request, HeaderLength);
                        if (paired.Contains(other)) return Ack(id);
                        if (paired.Count >= MaxPaired) return Nack(id);
                        paired.Add(other);
                        return Ack(id);
                    }
                    case 0x03:
                        if (payload < 6 || !paired.Remove(MacHex(request, HeaderLength))) return Nack(id);
                        return Ack(id);
                    case 0x0C:
                        if (OtherMac(request, payload)) return null;
                        if (!OwnMac(request, payload)) return Nack(id);
                        Restore();
                        return Ack(id);
                    case 0x09:
                        if (payload < 1 || request[HeaderLength] > 4) return Nack(id);
                        FilterStrategy = request[HeaderLength];
                        return Ack(id);
                    default:
                        return Nack(id);
                }
            }
        }

        private void Restore()
        {
            IP = initialIp;
            Mask = "255.255.255.0";
            Gateway = "0.0.0.0";
            IsStatic = false;
            FilterStrategy = 0;
            paired.Clear();
        }

        private bool OwnMac(byte[] request, int payload)
        {
            return payload >= 6 && MacHex(request, HeaderLength) == MacAddress;
        }

        private bool OtherMac(byte[] request, int payload)
        {
            return payload >= 6 && MacHex(request, HeaderLength) != MacAddress;
        }

        private static byte[] Header(int id, byte version, byte command)
        {
            return Header(id, version, command, 0);
        }

        private static byte[] Header(int id, byte version, byte command, int payload)
        {
            var frame = new byte[HeaderLength + payload];
            BitConverter.GetBytes(Magic).CopyTo(frame, 0);
            BitConverter.GetBytes(id).CopyTo(frame, 4);
            frame[8] = version;
            frame[9] = command;
            return frame;
        }

        private static byte[] Ack(int id) { return Header(id, 0, 0x03); }
        private static byte[] Nack(int id) { return Header(id, 0, 0x08); }

        private byte[] DeviceInformation(int id)
        {
            byte[] frame = Header(id, 0, 0x01, 108);
            int p = HeaderLength;
            mac.CopyTo(frame, p); p += 6;
            WriteIp(frame, p, IP); p += 4;
            frame[p++] = (byte)(IsStatic ? 1 : 0);
            frame[p++] = VersionNumber;
            WriteText(frame, p, StylusVersion, 32); p += 32;
            WriteText(frame, p, HostVersion, 32); p += 32;
            WriteText(frame, p, IcronVersion, 32);
            return frame;
        }

        private byte[] ExtendedInformation(int id)
        {
            byte[] frame = Header(id, 3, 0x00, 1 + 6 * paired.Count);
            frame[HeaderLength] = (byte)(IsLex ? 0 : 1);
            for (int i = 0; i < paired.Count; i++)
                ParseMac(paired[i]).CopyTo(frame, HeaderLength + 1 + 6 * i);
            return frame;
        }

        private byte[] ConfigurationInformation(int id)
        {
            byte[] frame = Header(id, 3, 0x0D, 155);
            int p = HeaderLength;
            frame[p++] = 0;               // MSA disabled
            frame[p++] = 0;               // VHUB disabled
            frame[p++] = FilterStrategy;  // USB filtering
            frame[p++] = (byte)(IsStatic ? 1 : 0);
            p++;                          // reserved
            if (paired.Count > 0) ParseMac(paired[0]).CopyTo(frame, p);
            p += 6;
            p += 2;                       // reserved
            for (int i = 0; i < MaxPaired; i++, p += 6)
                if (i < paired.Count) ParseMac(paired[i]).CopyTo(frame, p);
            p += 2;                       // security timer
            WriteIp(frame, p, IP); p += 4;
            WriteIp(frame, p, Mask); p += 4;
            WriteIp(frame, p, Gateway); p += 4;
            p += 4;                       // DNS
            p += 2;                       // reserved, reserved
            p += 2;                       // screen resolution
            p += 2;                       // colour depth
            p += 32;                      // matching mode
            p += 32;                      // whitelist
            p += 12;                      // whitelist2
            return frame;
        }

        private static string ReadIp(byte[] data, int offset)
        {
            return new IPAddress(new[] { data[offset], data[offset + 1], data[offset + 2], data[offset + 3] }).ToString();
        }

        private static void WriteIp(byte[] data, int offset, string ip)
        {
            IPAddress.Parse(ip).GetAddressBytes().CopyTo(data, offset);
        }

        private static void WriteText(byte[] data, int offset, string text, int size)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text ?? "");
            Array.Copy(bytes, 0, data, offset, Math.Min(bytes.Length, size - 1));
        }

        private static string MacHex(byte[] data, int offset)
        {
            return BitConverter.ToString(data, offset, 6).Replace("-", "");
        }

        private static byte[] ParseMac(string hex12)
        {
            var bytes = new byte[6];
            for (int i = 0; i < 6; i++)
                bytes[i] = Convert.ToByte(hex12.Substring(2 * i, 2), 16);
            return bytes;
        }
    }
}
