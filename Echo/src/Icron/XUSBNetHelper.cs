/*
 * Drives the xusbnetcfg.exe command-line tool and turns its text output into results. RunCommand
 * starts the process and captures its standard output. Ping looks in that output for an
 * acknowledgement line, and GetAll splits a broadcast device-info query into
 * DeviceInformationResponse objects, using GetValue to pull each "key = value" field. Process and
 * parsing failures are swallowed and come back as empty strings, false or an empty list rather
 * than as exceptions.
 */
using Echo.Messages.Icron.Responses;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;

namespace Echo.Icron
{
    public class XUSBNetHelper
    {
        const string XUSBNETPATH = "xusbnetcfg.exe";

        /// <summary>
        /// Runs the tool once with the given arguments and returns everything it wrote to standard
        /// output; start failures give an empty string.
        /// </summary>
        public static string RunCommand(string command)
        {
            string outBuffer = string.Empty;

            try
            {
                Process p = new Process();
                p.StartInfo.FileName = XUSBNETPATH;
                p.StartInfo.Arguments = command;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.Start();
                // ReadToEnd blocks until the process closes its output, so the ten-second wait
                // below starts only after all output has been read.
                outBuffer = p.StandardOutput.ReadToEnd();
                p.WaitForExit(10000);

                // A process still running after the wait is killed; the output already read is
                // still returned.
                if (!p.HasExited)
                {
                    p.Kill();
                }
            }
            catch (Exception)
            {
            }

            return outBuffer;
        }

        public static bool Ping(string ip)
        {
            IPAddress address;
            // Rejects null, empty or unparsable addresses before any process is started.
            if (string.IsNullOrEmpty(ip) || !IPAddress.TryParse(ip, out address))
            {
                return false;
            }

            // Passes the parsed address's own text form to the tool, not the raw input string.
            string response = RunCommand(string.Format("ping {0}", address));
            
            // True only when the output begins exactly with this acknowledgement sentence; any
            // other output counts as no reply.
            return (!string.IsNullOrEmpty(response) && response.StartsWith("Device responded with an Acknowledge."));
        }

        /// <summary>
        /// Returns the trimmed text after the first '='; for example "Product Name = X1" gives
        /// "X1".
        /// </summary>
        public static string GetValue(string item)
        {
            if (string.IsNullOrEmpty(item))
            {
                return string.Empty;
            }

            int i = item.IndexOf('=');

            // No '=' at all, or '=' as the last character, means there is no value, so an empty
            // string is returned.
            if (i<0 || i+1>=item.Length)
            {
                return string.Empty;
            }

            return item.Substring(i + 1).Trim();
        }

        public static List<DeviceInformationResponse> GetAll()
        {
            try
            {
                List<DeviceInformationResponse> deviceList = new List<DeviceInformationResponse>();
                // Queries every device via the broadcast address and splits the output on the
                // per-device marker; the first piece is whatever text came before the first
                // marker.
                string[] allStuff = RunCommand("request_device_info 255.255.255.255").Split(new string[] { "Device with MAC" }, StringSplitOptions.None);

                for (int i = 0; i < allStuff.Length; i++)
                {
                    // Pieces with no '=' hold no fields, such as leading banner text, and are
                    // skipped.
                    if (allStuff[i].IndexOf('=') > -1)
                    {
                        // MAC Address = 00:0A:AA:00:AD:6D
                        // IP Address = 10.100.98.189
                        // Network Mode = Static
                        // <Empty Line>
                        // Product Vendor = Silex USB2.0LAN
                        // Product Name = SX-1412
                        // Product Revision = 201.000

                        string[] lines = allStuff[i].Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                        // Fields are read by position, so only blocks of exactly seven non-empty
                        // lines are accepted; index 3 is never read.
                        if (lines!=null && lines.Count()==7)
                        {
                            DeviceInformationResponse response = new DeviceInformationResponse();

                            // Colons are stripped, so "MAC Address = 01:02:03:04:05:06" becomes
                            // "010203040506".
                            response.MacAddress = GetValue(lines[0]).Replace(":", string.Empty);
                            response.IP = GetValue(lines[1]);

                            string mode = GetValue(lines[2]);

                            // A mode other than "Static" or "DHCP" leaves Mode at its default
                            // value.
                            if (mode == "Static")
                            {
                                response.Mode = NetworkAcquisitionMode.STATIC;
                            }

                            if (mode == "DHCP")
                            {
                                response.Mode = NetworkAcquisitionMode.DHCP;
                            }

                            response.Vendor = GetValue(lines[4]);
                            response.Product = GetValue(lines[5]);
                            response.Revision = GetValue(lines[6]);

                            deviceList.Add(response);
                        }
                    }
                }

                return deviceList;
            }
            catch (Exception)
            {
                // Any parsing exception discards devices already collected and yields an empty
                // list.
                return new List<DeviceInformationResponse>();
            }
        }
    }
}
