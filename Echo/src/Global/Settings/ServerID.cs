/*
 * Holds fixed lowercase string identifiers, one per server or component, as compile-time constants
 * so every caller uses the same spelling.
 */
namespace Echo.Global.Settings
{
    /// <summary>
    /// Only constants and no instance state; const values are copied into callers when they
    /// compile, so changing one needs those callers rebuilt.
    /// </summary>
    public class ServerID
    {
        public const string APPSTART = "appstart";
        public const string SERVER_MANAGER = "servermanager";
        public const string RABBIT = "rabbit";
        public const string GLOBAL_SETTINGS = "globalsettings";
        public const string GLASS = "glass";
        public const string BLUERIVER = "blueriver";
        public const string KEY_EXCHANGE = "keyexchange";
        public const string OLED_DISPLAY = "oleddisplay";
        public const string RABBITMQ_LOG = "rabbitmqlog";
        public const string RABBITMQ_LOG_NERC = "rabbitmqlognerc";
        public const string IXTARIO = "ixtario";
        public const string LICENSE = "license";
        public const string CONFIGURATION = "configuration";
        public const string TAGS = "tags";
        public const string AUTO_DISCOVER_HOST = "autodiscoverhost";
        public const string ICRON = "icron";
        public const string JSON_API = "jsonapi";
        public const string XY_SWITCH = "xyswitch";
        public const string VNC_PASS = "vncpass";
        public const string VNC_SERVER = "tvnserver";
        public const string UPDATE_SERVER = "updateserver";
        public const string WEBSITE = "website";
    }
}
