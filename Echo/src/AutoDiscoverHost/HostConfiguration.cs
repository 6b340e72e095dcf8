/*
 * Holds a host's settings in public fields, together with an IP repository built from a tracer and
 * a map of assigned IPs. Each constructor builds the repository first. It then sets every setting
 * field to empty or false, and DateTimeTicks to -1.
 */
using Echo.Tracing;
using System.Collections.Generic;

namespace Echo.AutoDiscoverHost
{
    public class HostConfiguration
    {
        public string ComputerName;
        public long DateTimeTicks;
        public string TimeZoneID;
        public string NTPServer;
        public bool Redundancy;
        public string PrimaryAddress;
        public string RedundantAddress;

        public AutoDiscoverUtilities.IPRepository IPRepository { get; private set; }

        public HostConfiguration(ITracer tracer)
        {
            // Passes a new empty dictionary as the assigned IPs, so this overload differs from the
            // other only in that argument.
            LoadIPRepository(tracer, new Dictionary<string, string>());

            ComputerName = string.Empty;
            DateTimeTicks = -1;
            TimeZoneID = string.Empty;
            NTPServer = string.Empty;
            Redundancy = false;
            PrimaryAddress = string.Empty;
            RedundantAddress = string.Empty;
        }

        public HostConfiguration(ITracer tracer, Dictionary<string, string> assignedIPs)
        {
            LoadIPRepository(tracer, assignedIPs);

            ComputerName = string.Empty;
            DateTimeTicks = -1;
            TimeZoneID = string.Empty;
            NTPServer = string.Empty;
            Redundancy = false;
            PrimaryAddress = string.Empty;
            RedundantAddress = string.Empty;
        }

        /// <summary>
        /// IPRepository has a private setter, so this method is the only outside way to swap in a
        /// new repository.
        /// </summary>
        public void LoadIPRepository(ITracer tracer, Dictionary<string, string> assignedIPs)
        {
            IPRepository = new AutoDiscoverUtilities.IPRepository(tracer, assignedIPs);
        }
    }

}
