/*
 * Describes one controller: its IP, MAC address, name, software version, type, per-app server
 * statuses and whether a VNC service is running. The constructor stores the caller's values,
 * including the list by reference, not a copy. It then stamps the construction time and culture by
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Echo.Messages.Enums;


namespace Echo.Messages.Interprocess
{
    [Serializable]
    public class ControllerInfo
    {
        public string IP;
        public string MACAddress;
        public string ComputerName;
        public string Version;

        /// <summary>
        /// Newtonsoft.Json writes this enum as its member name instead of its numeric value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ControllerType ControllerType;

        public List<ServerStatusInfo> ServerStatusList;
        public bool IsVncServiceRunning;
        public DateTime CurrentTime;
        public string LocalCulture;


        public ControllerInfo(string ip, string macAddress, string computerName, string version, 
                ControllerType controllerType, List<ServerStatusInfo> serverStatusList, bool isVncServiceRunning)
        {
            IP = ip;
            MACAddress = macAddress;
            ComputerName = computerName;
            Version = version;
            ControllerType = controllerType;
            ServerStatusList = serverStatusList;
            IsVncServiceRunning = isVncServiceRunning;

            // Local clock time, not UTC, read at the moment the object is built.
            CurrentTime = DateTime.Now;
            // Culture name of the thread that builds the object, not of the receiving side.
            LocalCulture = CultureInfo.CurrentCulture.Name;
        }

    }
}
