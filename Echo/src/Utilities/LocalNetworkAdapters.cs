/*
 * Supplies the adapter description filters used to pick network interfaces. They are stored in a
 * JSON config file that is created with built-in defaults the first time it is missing.
 */
using Echo.Tracing;
using Newtonsoft.Json;
using System.IO;

namespace Echo.Utilities
{
    public class LocalNetworkAdapters
    {
        public string AllowedPrimaryInterfaceDescription { get; set; }
        public string AllowedSecondaryInterfaceDescription { get; set; }
        /// <summary>
        /// Each default is a semicolon-separated list of descriptions, and these same values are
        /// what the first write puts in the file.
        /// </summary>
        public LocalNetworkAdapters()
        {
            AllowedPrimaryInterfaceDescription = "E2200;I217;Realtek";
            AllowedSecondaryInterfaceDescription = "Broadcom;Realtek;I210";
        }
        public static LocalNetworkAdapters GetLocalNetworkAdapters(ITracer tracer)
        {
            // Only a missing file triggers the write. An existing file is read as it stands, with
            // a default instance passed along to ReadConfigFile.
            if (File.Exists(WelrolorPath.LocalNetworkAdaptersFilePath) == false)
            {
                WriteLocalNetworkAdapters();
            }

            return FileHandle.ReadConfigFile(tracer, WelrolorPath.LocalNetworkAdaptersFilePath, new LocalNetworkAdapters());
        }
        private static void WriteLocalNetworkAdapters()
        {
            LocalNetworkAdapters localNetworkAdapters = new LocalNetworkAdapters();

            using (StreamWriter file = new StreamWriter(WelrolorPath.LocalNetworkAdaptersFilePath))
            {
                file.Write(JsonConvert.SerializeObject(localNetworkAdapters));
            }
        }
    }
}
