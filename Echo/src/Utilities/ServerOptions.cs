using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommandLine;
using DevOne.Security.Cryptography.BCrypt;

namespace Echo.Utilities
{
    /// <summary>
    /// Each server's address, password and auth token live in one ServerInfo per ServerType. The
    /// string options below read and write those entries. The ports, IsNercLogger and LicenseServer
    /// are separate auto-properties.
    /// </summary>
    public class ServerOptions
    {
        /// <summary>
        /// SetupServerInfo fills this with one entry per ServerType value, so the indexers in the
        /// properties always find their key.
        /// </summary>
        private Dictionary<ServerType, ServerInfo> _servers;

        /// <summary>
        /// The CommandLine library reads this attribute to map -s / --rabbitserver to the property,
        /// so a parsed value goes through the setter below into the same entry that the bulk
        /// methods and ServerAddresses use.
        /// </summary>
        [Option('s', "rabbitserver", HelpText = "Location of rabbit server")]
        public string RabbitServer
        {
            get { return _servers[ServerType.RabbitServer].Server; }
            set
            {
                // An empty assignment is dropped: after RabbitServer = "" the getter still returns
                // the previous address, e.g. 127.0.0.1. The setAllServers constructor is the only
                // path here that can store null or empty as an address.
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.RabbitServer].Server = value;
                }
            }
        }

        [Option('a', "ixtarioapiserver", HelpText = "Location of IxtaRioAPI server")]
        public string IxtaRioAPIServer
        {
            // IxtaRioAPIServer has no per-server password or auth-token property in this class, so
            // its credentials change only through the bulk and list-based methods.
            get { return _servers[ServerType.IxtaRioAPIServer].Server; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.IxtaRioAPIServer].Server = value;
                }
            }
        }

        [Option('v', "ixtariotranslatorserver", HelpText = "Location of IxtaRio Translator server")]
        public string IxtaRioTranslatorServer
        {
            // The translator entry also backs IxtaRioTranslatorServerPassword and
            // IxtaRioTranslatorServerAuthToken below, so all three properties read and write one
            // ServerInfo.
            get { return _servers[ServerType.IxtaRioTranslatorServer].Server; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.IxtaRioTranslatorServer].Server = value;
                }
            }
        }

        [Option('l', "loggingserver", HelpText = "Location of logging server")]
        public string LoggingServer
        {
            get { return _servers[ServerType.LoggingServer].Server; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.LoggingServer].Server = value;
                }
            }
        }

        [Option('t', "tagsserver", HelpText = "Location of tags server")]
        public string TagsServer
        {
            // Reads the TagsServer entry, which TagsServerPassword and TagsServerAuthToken share.
            get { return _servers[ServerType.TagsServer].Server; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.TagsServer].Server = value;
                }
            }
        }

        [Option('c', "configurationserver", HelpText = "Location of configuration server")]
        public string ConfigurationServer
        {
            get { return _servers[ServerType.ConfigurationServer].Server; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.ConfigurationServer].Server = value;
                }
            }
        }

        [Option('o', "oledserver", HelpText = "Location of OLED server")]
        public string OLEDServer
        {
            // OLEDServer has a password property below but no auth-token property, so its token is
            // reachable only through the bulk and list-based methods.
            get { return _servers[ServerType.OLEDServer].Server; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.OLEDServer].Server = value;
                }
            }
        }

        /// <summary>
        /// Plain flag, not tied to any _servers entry.
        /// </summary>
        [Option('n', "isnerclogger", HelpText = "Is NERC Logging server")]
        public bool IsNercLogger { get; set; } = false;

        [Option('j', "jsonapiserver", HelpText = "Location of JSON API server")]
        public string JsonApiServer
        {
            // The address lives in _servers while the matching port is the plain JsonApiServerPort
            // auto-property, so setting one never touches the other.
            get { return _servers[ServerType.JsonApiServer].Server; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.JsonApiServer].Server = value;
                }
            }
        }

        [Option('y', "xyswitch", HelpText = "Location of the xyswitch server")]
        public string XYSwitchServer
        {
            // Expression-bodied, but it reads the same dictionary entry as the other getters.
            get => _servers[ServerType.XYSwitchServer].Server;
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _servers[ServerType.XYSwitchServer].Server = value;
                }
            }
        }

        /// <summary>
        /// The attribute default and the initializer are both 6970. Change them together so a
        /// parsed and an unparsed instance agree.
        /// </summary>
        [Option('p', "ixtarioapiport", HelpText = "IxtaRioAPI server port", Default = 6970)]
        public int IxtaRioAPIPort { get; set; } = 6970;

        /// <summary>
        /// The initializer makes 23456 the value an instance holds until the option or code assigns
        /// another.
        /// </summary>
        [Option('i', "jsonapiserverport", HelpText = "Port for the JSON API to run on")]
        public int JsonApiServerPort { get; set; } = 23456;

        /// <summary>
        /// This is stored apart from _servers. Setting it does not change the
        /// ServerType.LicenseServer entry that ServerAddresses, SetServersTokensByServerName and
        /// LicenseServerPassword/AuthToken use.
        /// </summary>
        [Option('x', "license", HelpText = "Location of license server")]
        public string LicenseServer { get; set; } = string.Empty;

        /// <summary>
        /// The initializer makes 80 the value an instance holds until the option or code assigns
        /// another.
        /// </summary>
        [Option('b', "webserverport", HelpText = "")]
        public int WebServerPort { get; set; } = 80;

        [Option('u', "xyswitchserverport", HelpText = "Port for the XYSwitch to run on")]
        public int XYSwitchServerPort { get; set; } = 23457;

        public ServerOptions()
        {
            // Must run before any string property is used: every one of them indexes _servers and
            // would throw NullReferenceException if the dictionary were missing.
            SetupServerInfo();
        }

        /// <summary>
        /// : this() runs first, so _servers already exists and the SetupServerInfo call below does
        /// nothing because of its null check. The loop writes the entries directly, so unlike the
        /// property setters it also stores null or empty.
        /// </summary>
        public ServerOptions(string setAllServers)
            : this()
        {
            SetupServerInfo();

            foreach (KeyValuePair<ServerType, ServerInfo> server in _servers)
            {
                server.Value.Server = setAllServers;
            }
        }

        /// <summary>
        /// The chain runs this() then this(setAllServers), so every entry has setAllServers as its
        /// address before the credentials are applied to all of them.
        /// </summary>
        public ServerOptions(string setAllServers, string password, string authToken)
            : this(setAllServers)
        {
            // Has no effect here, since this(setAllServers) already ran this(), which built
            // _servers.
            SetupServerInfo();
            // Runs after the address loop, so the credentials land on entries that already point
            // at setAllServers; a null password or token is stored as given.
            SetPassAndAuthToken(password, authToken);
        }

        /// <summary>
        /// The null check makes repeated calls harmless: existing entries and their values are
        /// kept.
        /// </summary>
        private void SetupServerInfo()
        {
            if(_servers == null)
            { 
                _servers = new Dictionary<ServerType, ServerInfo>();
                // Every entry starts at this loopback address, which is what the address getters
                // and ServerAddresses return until something overwrites it.
                var localhost = "127.0.0.1";

                // Covers every enum value, which is what lets the per-server properties index
                // without checking for the key.
                foreach (ServerType serverType in Enum.GetValues(typeof(ServerType)))
                {
                    // Credentials start as empty strings rather than null, so the password and
                    // token getters return "" until a bulk method stores null.
                    _servers.Add(serverType, new ServerInfo()
                    {
                        Server = localhost,
                        Type = serverType,
                        AuthToken = string.Empty,
                        Password = string.Empty
                    });
                }
            }
        }

        public void SetPassAndAuthToken(string password, string authToken)
        {
            // Password first, then token, each over every entry: after SetPassAndAuthToken("p",
            // "t") all entries hold p and t whatever their addresses.
            SetAllServerPassword(password);
            SetAllServerAuthToken(authToken);
        }

        /// <summary>
        /// Unlike the per-server password properties, this overwrites with null or empty too.
        /// </summary>
        public void SetAllServerPassword(string password)
        {                        
            foreach (KeyValuePair<ServerType, ServerInfo> server in _servers)
            {
                // Changes only a field of the ServerInfo, not the dictionary, so writing inside
                // the enumeration is allowed.
                server.Value.Password = password;
            }
        }

        /// <summary>
        /// Same as SetAllServerPassword: null or empty values are stored as given.
        /// </summary>
        public void SetAllServerAuthToken(string authToken)
        {
            foreach (KeyValuePair<ServerType, ServerInfo> server in _servers)
            {
                server.Value.AuthToken = authToken;
            }
        }

        /// <summary>
        /// Only the listed types change. An empty list does nothing, duplicates just repeat the
        /// write, and a null list throws when the loop starts.
        /// </summary>
        public void SetServerPassword(List<ServerType> serverType, string password)
        {                   
            foreach(ServerType type in serverType)
            {
                // The indexer throws KeyNotFoundException only for a ServerType value outside the
                // declared members, since setup added an entry for each declared one.
                _servers[type].Password = password;
            }
        }

        public void SetServerAuthToken(List<ServerType> serverType, string authToken)
        {
            foreach (ServerType type in serverType)
            {
                _servers[type].AuthToken = authToken;
            }
        }

        public void SetServersToken(List<ServerType> serverType, string password, string authToken)
        {
            // The same list drives both calls, so if the password loop throws on an unknown type,
            // no token is written, and the types listed before it keep their new password.
            SetServerPassword(serverType, password);
            SetServerAuthToken(serverType, authToken);
        }

        public void SetServersTokensByServerName(string server, string password, string authToken)
        {
            // Only ServerInfo fields are changed, not the dictionary, so enumerating Values while
            // writing is allowed.
            foreach (ServerInfo serverInfo in _servers.Values.Where(x => x.Server == server))
            {
                serverInfo.Password = password;
                serverInfo.AuthToken = authToken;
            }
        }

        /// <summary>
        /// One address per ServerType, in dictionary order, duplicates kept.
        /// </summary>
        public List<string> ServerAddresses
        {
            get
            {
                return _servers.Values.Select(x => x.Server).ToList();
            }
        }

        public List<string> DistinctServerAddresses
        {
            get
            {
                // Distinct keeps the first occurrence of each address in ServerAddresses order and
                // compares ordinally, so "Host" and "host" stay two items.
                return _servers.Values.Select(x => x.Server).Distinct().ToList();
            }
        }

        public bool HaveSameServerAddress
        {
            get
            {
                return ServerAddresses.Distinct().Count() == 1;
            }
        }

        /// <summary>
        /// The credential properties follow the address rule: a null or empty value leaves the
        /// stored one unchanged.
        /// </summary>
        public string IxtaRioTranslatorServerPassword
        {
            get { return _servers[ServerType.IxtaRioTranslatorServer].Password; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.IxtaRioTranslatorServer].Password = value;
                }
            }
        }

        public string ConfigurationServerPassword
        {
            get { return _servers[ServerType.ConfigurationServer].Password; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.ConfigurationServer].Password = value;
                }
            }
        }

        public string LicenseServerPassword
        {
            // Reads the ServerType.LicenseServer entry, not the LicenseServer auto-property filled
            // by -x, so this password and that address are stored apart.
            get { return _servers[ServerType.LicenseServer].Password; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.LicenseServer].Password = value;
                }
            }
        }

        public string LoggingServerPassword
        {
            get { return _servers[ServerType.LoggingServer].Password; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.LoggingServer].Password = value;
                }
            }
        }

        public string RabbitServerPassword
        {
            get { return _servers[ServerType.RabbitServer].Password; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.RabbitServer].Password = value;
                }
            }
        }

        public string TagsServerPassword
        {
            // Like the other credential getters, returns "" after construction and only returns
            // null after a bulk or list-based method has stored null.
            get { return _servers[ServerType.TagsServer].Password; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.TagsServer].Password = value;
                }
            }
        }

        public string JsonApiServerPassword
        {
            get { return _servers[ServerType.JsonApiServer].Password; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.JsonApiServer].Password = value;
                }
            }
        }

        public string OLEDServerPassword
        {
            get { return _servers[ServerType.OLEDServer].Password; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.OLEDServer].Password = value;
                }
            }
        }

        public string XYSwitchServerPassword
        {
            // XYSwitchServer has this password property but no auth-token property, so its token
            // changes only through the bulk and list-based methods.
            get { return _servers[ServerType.XYSwitchServer].Password; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.XYSwitchServer].Password = value;
                }
            }
        }

        public string IxtaRioTranslatorServerAuthToken
        {
            get { return _servers[ServerType.IxtaRioTranslatorServer].AuthToken; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.IxtaRioTranslatorServer].AuthToken = value;
                }
            }
        }

        public string ConfigurationServerAuthToken
        {
            get { return _servers[ServerType.ConfigurationServer].AuthToken; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.ConfigurationServer].AuthToken = value;
                }
            }
        }

        public string LicenseServerAuthToken
        {
            // Reads the token on the ServerType.LicenseServer entry, which
            // SetServersTokensByServerName can change only when that entry's stored address
            // matches.
            get { return _servers[ServerType.LicenseServer].AuthToken; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.LicenseServer].AuthToken = value;
                }
            }
        }

        public string LoggingServerAuthToken
        {
            get { return _servers[ServerType.LoggingServer].AuthToken; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.LoggingServer].AuthToken = value;
                }
            }
        }

        public string RabbitServerAuthToken
        {
            get { return _servers[ServerType.RabbitServer].AuthToken; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.RabbitServer].AuthToken = value;
                }
            }
        }

        public string TagsServerAuthToken
        {
            get { return _servers[ServerType.TagsServer].AuthToken; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.TagsServer].AuthToken = value;
                }
            }
        }

        public string JsonApiServerAuthToken
        {
            // This is the last per-server property; the auth-token group has seven members and
            // skips IxtaRioAPIServer, OLEDServer and XYSwitchServer.
            get { return _servers[ServerType.JsonApiServer].AuthToken; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _servers[ServerType.JsonApiServer].AuthToken = value;
                }
            }
        }

        /// <summary>
        /// Covers only some servers. XYSwitch and the ports are not listed, and the LicenseServer
        /// line shows the auto-property rather than the _servers entry.
        /// </summary>
        public override string ToString()
        {
            // Each AppendLine adds Environment.NewLine, so the returned text ends with a line
            // break after the final JsonApiServer line.
            var builder = new StringBuilder();

            // IxtaRioAPIServer and OLEDServer are printed with their address only; each later
            // group prints token, then password, then address, reading through the same getters as
            // callers do.
            builder.AppendLine(string.Format("IxtaRioAPIServer : {0}", IxtaRioAPIServer));
            builder.AppendLine(string.Format("OLEDServer : {0}", OLEDServer));

            builder.AppendLine(string.Format("IxtaRioTranslatorServerAuthToken : {0}", IxtaRioTranslatorServerAuthToken));
            builder.AppendLine(string.Format("IxtaRioTranslatorServerPassword : {0}", IxtaRioTranslatorServerPassword));
            builder.AppendLine(string.Format("IxtaRioTranslatorServer : {0}", IxtaRioTranslatorServer));

            builder.AppendLine(string.Format("ConfigurationServerAuthToken : {0}", ConfigurationServerAuthToken));
            builder.AppendLine(string.Format("ConfigurationServerPassword : {0}", ConfigurationServerPassword));
            builder.AppendLine(string.Format("ConfigurationServer : {0}", ConfigurationServer));

            builder.AppendLine(string.Format("LoggingServerAuthToken : {0}", LoggingServerAuthToken));
            builder.AppendLine(string.Format("LoggingServerPassword : {0}", LoggingServerPassword));
            builder.AppendLine(string.Format("LoggingServer : {0}", LoggingServer));

            builder.AppendLine(string.Format("LicenseServerAuthToken : {0}", LicenseServerAuthToken));
            builder.AppendLine(string.Format("LicenseServerPassword : {0}", LicenseServerPassword));
            builder.AppendLine(string.Format("LicenseServer : {0}", LicenseServer));

            builder.AppendLine(string.Format("RabbitServerAuthToken : {0}", RabbitServerAuthToken));
            builder.AppendLine(string.Format("RabbitServerPassword : {0}", RabbitServerPassword));
            builder.AppendLine(string.Format("RabbitServer : {0}", RabbitServer));

            builder.AppendLine(string.Format("TagsServerAuthToken : {0}", TagsServerAuthToken));
            builder.AppendLine(string.Format("TagsServerPassword : {0}", TagsServerPassword));
            builder.AppendLine(string.Format("TagsServer : {0}", TagsServer));

            builder.AppendLine(string.Format("JsonApiServerAuthToken : {0}", JsonApiServerAuthToken));
            builder.AppendLine(string.Format("JsonApiServerPassword : {0}", JsonApiServerPassword));
            builder.AppendLine(string.Format("JsonApiServer : {0}", JsonApiServer));
            
            // Null values format as empty text through string.Format, so a null credential prints
            // as "Name : " with nothing after it.
            return builder.ToString();
        }
    }
}
