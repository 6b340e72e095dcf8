/*
 * Builds and saves a JSON list of local adapter MAC addresses. GetLocalMACsFromFile reads the list
 * from the MAC config file. If the list comes back empty, it calls WriteLocalMACsToFile to rebuild
 * the file and reads it once more. The rebuild takes the semicolon-separated primary descriptions
 * from LocalNetworkAdapters and looks up a matching IPv4 interface for each. Every match is
 * recorded with its description and MAC, tagged as Ethernet.
 */
using Echo.Tracing;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;

namespace Echo.Utilities
{
    public class LocalMACRepository
    {
        public enum MACTypeEnum
        {
            APIPA,
            Ethernet
        }
        public string Description;
        public string MACAddress;

        /// <summary>
        /// Writes the enum by name, such as "Ethernet", instead of its number, so the file stays
        /// readable and does not depend on member order.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MACTypeEnum MACType;

        /// <summary>
        /// Defaults are empty strings and Ethernet, so an entry built without arguments never holds
        /// null text.
        /// </summary>
        public LocalMACRepository()
        {
            Description = string.Empty;
            MACAddress = string.Empty;
            MACType = MACTypeEnum.Ethernet;
        }

        public LocalMACRepository(string description, string macAddress, MACTypeEnum macType)
        {
            Description = description;
            MACAddress = macAddress;
            MACType = macType;
        }

        public static List<LocalMACRepository> GetLocalMACsFromFile(ITracer tracer)
        {
            List<LocalMACRepository> localMACs;
            localMACs = FileHandle.ReadConfigFile(tracer, WelrolorPath.LocalMACsFilePath, new List<LocalMACRepository>());
            // Because of ?. a null result does not equal 0, so null is returned as is. Only an
            // empty list triggers one rewrite and one re-read.
            if (localMACs?.Count == 0)
            {
                WriteLocalMACsToFile(tracer);
                localMACs = FileHandle.ReadConfigFile(tracer, WelrolorPath.LocalMACsFilePath, new List<LocalMACRepository>());
            }
            return localMACs;
        }

        public static void WriteLocalMACsToFile(ITracer tracer)
        {
            List<LocalMACRepository> macRepository = new List<LocalMACRepository>();

            // RemoveEmptyEntries drops blanks left by stray separators, so "E2200;;I217;" yields
            // two descriptions.
            string[] allowedPrimaryInterfaceDescriptions = LocalNetworkAdapters.GetLocalNetworkAdapters(tracer).AllowedPrimaryInterfaceDescription.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (string description in allowedPrimaryInterfaceDescriptions)
            {
                NetworkInterface networkInterface = WindowsManagement.GetIPFourNetworkInterface(description);
                if (networkInterface != null)
                {
                    macRepository.Add(new LocalMACRepository(networkInterface.Description, WindowsManagement.GetLocalMACAddress(networkInterface), MACTypeEnum.Ethernet));
                }
            }

            // When no adapter matched, nothing is written and any existing file is left as it was
            // for the caller's re-read.
            if (macRepository.Count > 0)
            {
                using (StreamWriter file = new StreamWriter(WelrolorPath.LocalMACsFilePath))
                {
                    file.Write(JsonConvert.SerializeObject(macRepository));
                }
            }
        }
    }
}
