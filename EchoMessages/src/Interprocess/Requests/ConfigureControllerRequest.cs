/*
 * Carries nine controller settings. The parameterless constructor sets every string to empty,
 * TimeTicks to 0 and Redundancy to false, so no field starts null. The other constructor stores
 * its arguments as given, nulls included.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class ConfigureControllerRequest
    {

        public string IP;
        public string Subnet;
        public string Gateway;
        public string ControllerName;
        public long TimeTicks;
        public string TimeZoneID;
        public string NTPServer;
        public bool Redundancy;
        public string BackupControllerIP;

        public ConfigureControllerRequest()
        {
            IP = string.Empty;
            Subnet = string.Empty;
            Gateway = string.Empty;
            ControllerName = string.Empty;
            TimeTicks = 0;
            TimeZoneID = string.Empty;
            NTPServer = string.Empty;
            Redundancy = false;
            BackupControllerIP = string.Empty;
        }


        /// <summary>
        /// Argument order matches ConfigureControllerRequestArgs without its trailing ReplyTo and
        /// CorrelationID. Values can therefore be passed across position by position.
        /// </summary>
        public ConfigureControllerRequest(string ip, string subnet, string gateway, string controllerName, long timeTicks, string timeZoneID, string ntpServer, bool redundancy, string backupControllerIP)
        {
            IP = ip;
            Subnet = subnet;
            Gateway = gateway;
            ControllerName = controllerName;
            TimeTicks = timeTicks;
            TimeZoneID = timeZoneID;
            NTPServer = ntpServer;
            Redundancy = redundancy;
            BackupControllerIP = backupControllerIP;
        }

    }
}
