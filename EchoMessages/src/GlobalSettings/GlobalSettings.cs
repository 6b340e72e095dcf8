/*
 * Models the global controller settings and two helper types. Settings can be built three ways:
 * from defaults, as a shallow copy of another Settings, or by Json.NET through its
 * JsonConstructor. After that it is changed through its setter methods. SetServerProperty matches
 * entries on the ID that the ServerProperty constructor lower-cases, so IDs should enter through
 * that constructor. ExternalControl is an independent set of public flags.
 */
namespace Echo.Messages.GlobalSettings
{
    using System.Collections.Generic;
    using System.Linq;
    using Echo.Messages.Enums;
    using Echo.Messages.GlobalSettings.Enums;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    public class ExternalControl
    {
        public bool EnableVNC;
        public bool EnableXYHTML;
        public bool EnableJSONTcp;
        public bool EnableXYTcp;
        public ActiveRS232Server ActiveServer;

        /// <summary>
        /// Turns every server flag off and selects ActiveRS232Server.None. These are the same
        /// off/None values the Settings default constructor uses.
        /// </summary>
        public ExternalControl()
        {
            EnableVNC = false;
            EnableXYHTML = false;
            EnableJSONTcp = false;
            EnableXYTcp = false;
            ActiveServer = ActiveRS232Server.None;
        }

        /// <summary>
        /// External Control Server Constructor
        /// </summary>
        /// <param name="enableVNC"> VNC Server Enabled </param>
        /// <param name="enableXYHTML"> XY HTML Server Enabled </param>
        /// <param name="enableJSONTcp"> Json API TCP Server Enabled</param>
        /// <param name="enableXYTcp"> XY Switch (RAS-IP) TCP Server Enabled </param>
        /// <param name="activeServer"> Active RS232 Server Instance </param>
        public ExternalControl(bool enableVNC, bool enableXYHTML, bool enableJSONTcp, bool enableXYTcp, ActiveRS232Server activeServer)
        {
            EnableVNC = enableVNC;
            EnableXYHTML = enableXYHTML;
            EnableJSONTcp = enableJSONTcp;
            EnableXYTcp = enableXYTcp;
            ActiveServer = activeServer;
        }
    }

    public class ServerProperty
    {
        public string ID { get; set; }
        public bool Start { get; set; }

        public ServerProperty(string id, bool start)
        {
            // Lower-casing lets SetServerProperty, which compares IDs with case-sensitive ==,
            // treat 'Abc' and 'abc' as one entry. A null id throws NullReferenceException. Setting
            // ID through the property skips the lower-casing.
            this.ID = id.ToLower();
            this.Start = start;
        }
    }


    public class Settings
    {
        public int FileVersion { get; set; }
        /// <summary>
        /// Written and read as the enum member name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public SecurityLevel SecurityLevel { get; set; }
        public bool JsonApiTcpEnabled { get; set; }
        public bool XYSwitchTcpEnabled { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public ActiveRS232Server ActiveServer { get; set; }
        public List<ServerProperty> ServerPropertyList { get; set; }
        public List<string> WellKnownMacPrefixes { get; set; }
        public bool MultiViewDisableGoToBlack { get; set; }
        public bool WallFastSwitchMode { get; set; }

        /// <summary>
        /// A fresh instance starts at file version 1 with Basic security, every switch off, no
        /// active server, and empty rather than null lists.
        /// </summary>
        public Settings()
        {
            this.FileVersion = 1;
            this.SecurityLevel = SecurityLevel.Basic;
            this.JsonApiTcpEnabled = false;
            this.XYSwitchTcpEnabled = false;
            this.ActiveServer = ActiveRS232Server.None;
            this.ServerPropertyList = new List<ServerProperty>();
            this.WellKnownMacPrefixes = new List<string>();
            this.MultiViewDisableGoToBlack = false;
            this.WallFastSwitchMode = false;
        }

        /// <summary>
        /// Shallow copy: the new instance shares the source's lists, so SetServerProperty on either
        /// one changes both. A null ServerPropertyList becomes a new empty list, a null
        /// WellKnownMacPrefixes stays null, and a null argument throws NullReferenceException.
        /// </summary>
        public Settings(Settings settings)
        {
            this.FileVersion = settings.FileVersion;
            this.SecurityLevel = settings.SecurityLevel;
            this.JsonApiTcpEnabled = settings.JsonApiTcpEnabled;
            this.XYSwitchTcpEnabled = settings.XYSwitchTcpEnabled;
            this.ActiveServer = settings.ActiveServer;
            this.ServerPropertyList = settings.ServerPropertyList ?? new List<ServerProperty>();
            this.WellKnownMacPrefixes = settings.WellKnownMacPrefixes;
            this.MultiViewDisableGoToBlack = settings.MultiViewDisableGoToBlack;
            this.WallFastSwitchMode = settings.WallFastSwitchMode;
        }

        /// <summary>
        /// Json.NET calls this with values matched to JSON keys by name. A missing or null server
        /// property list is replaced by an empty one, but the MAC prefix list can still be null.
        /// </summary>
        [JsonConstructor]
        public Settings(
            int fileVersion,
            SecurityLevel securityLevel,
            bool jsonApiTcpEnabled,
            bool xySwitchTcpEnabled,
            ActiveRS232Server activeServer,
            List<ServerProperty> serverPropertyList,
            List<string> wellKnownMacPrefixes,
            bool multiViewDisableGoToBlack,
            bool fastSwitchWallMode
            )
        {
            this.FileVersion = fileVersion;
            this.SecurityLevel = securityLevel;
            this.JsonApiTcpEnabled = jsonApiTcpEnabled;
            this.XYSwitchTcpEnabled = xySwitchTcpEnabled;
            this.ActiveServer = activeServer;
            this.ServerPropertyList = serverPropertyList ?? new List<ServerProperty>();
            this.WellKnownMacPrefixes = wellKnownMacPrefixes;
            this.MultiViewDisableGoToBlack = multiViewDisableGoToBlack;
            this.WallFastSwitchMode = fastSwitchWallMode;
        }

        /// <summary>
        /// Like the other setters below, the inequality test only skips rewriting an equal value;
        /// the end state is the same as a plain assignment.
        /// </summary>
        public void MultiViewDisableBlack(bool value)
        {
            if (this.MultiViewDisableGoToBlack != value)
            {
                this.MultiViewDisableGoToBlack = value;
            }
        }

        public void EnableJsonApiTcp(bool enabled)
        {
            if (this.JsonApiTcpEnabled != enabled)
            {
                this.JsonApiTcpEnabled = enabled;
            }
        }

        public void EnableXYSwitchTcp(bool enabled)
        {
            if (this.XYSwitchTcpEnabled != enabled)
            {
                this.XYSwitchTcpEnabled = enabled;
            }
        }

        public void EnableWallFastSwitchMode(bool enabled)
        {
            if (this.WallFastSwitchMode != enabled)
            {
                this.WallFastSwitchMode = enabled;
            }
        }

        public void SetActiveServer(ActiveRS232Server activeServer)
        {
            if (this.ActiveServer != activeServer)
            {
                this.ActiveServer = activeServer;
            }
        }

        public void SetSecurityLevel(SecurityLevel securityLevel)
        {
            if (this.SecurityLevel != securityLevel)
            {
                this.SecurityLevel = securityLevel;
            }
        }

        /// <summary>
        /// Upsert by ID: the first entry with an equal ID gets only its Start flag copied, and the
        /// argument is dropped; otherwise the argument object itself is appended. Example:
        /// [abc:true] plus (abc,false) leaves one entry, abc:false; then (xyz,true) makes two
        /// entries. serverProperty must not be null.
        /// </summary>
        public void SetServerProperty(ServerProperty serverProperty)
        {
            var existingServerProperty = this.ServerPropertyList.FirstOrDefault(sp => sp.ID == serverProperty.ID);
            if (existingServerProperty != null)
            {
                // replace
                existingServerProperty.Start = serverProperty.Start;
            }
            else
            {
                // append
                this.ServerPropertyList.Add(serverProperty);
            }
        }
    }
}
