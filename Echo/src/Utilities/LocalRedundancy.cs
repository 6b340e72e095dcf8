/*
 * Holds a redundancy flag with a primary and a redundant address, loaded from and saved to a JSON
 * config file.
 */
using System.IO;
using Echo.Tracing;
using Newtonsoft.Json;

namespace Echo.Utilities
{
    public class LocalRedundancy
    {
        public bool Redundancy;
        public string PrimaryAddress;
        public string RedundantAddress;
        
        public LocalRedundancy()
        {
            Redundancy = false;
            PrimaryAddress = string.Empty;
            RedundantAddress = string.Empty;
        }

        public LocalRedundancy(bool redundancy, string primaryAddress, string redundantAddress)
        {
            Redundancy = redundancy;
            PrimaryAddress = primaryAddress;
            RedundantAddress = redundantAddress;
        }


        /// <summary>
        /// Unlike the adapter and MAC readers, this never creates the file. It passes a default
        /// instance with redundancy off and empty addresses to ReadConfigFile.
        /// </summary>
        public static LocalRedundancy GetLocalRedundancy(ITracer tracer)
        {
            return FileHandle.ReadConfigFile(tracer, WelrolorPath.LocalRedundancyFilePath, new LocalRedundancy());
        }

        public static void WriteLocalRedundancy(LocalRedundancy localRedundancy)
        {
            // StreamWriter replaces the file on each save, so it holds a single JSON line for the
            // latest state.
            using (StreamWriter file = new StreamWriter(WelrolorPath.LocalRedundancyFilePath))
            {
                file.WriteLine(JsonConvert.SerializeObject(localRedundancy));
            }
        }
    }
}
