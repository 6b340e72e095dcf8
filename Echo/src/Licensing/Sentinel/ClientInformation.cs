using System;
using SentinelRMSCore.Structs;

namespace Echo.Licensing.Sentinel
{
    /// <summary>
    /// C# implementation of the Sentinel RMS SDK object VLSClientInformation.
    /// </summary>
    public class clientInformation
    {
        /// <summary>
        /// Holds a copy of the struct taken at construction; properties do not see later changes on
        /// the server.
        /// </summary>
        private VLSClientInfo _clientInfoStruct;
        /// <summary>
        /// Hidden so every instance wraps a client struct.
        /// </summary>
        private clientInformation() { }
        public clientInformation(VLSClientInfo clientInfoStruct)
        {
            _clientInfoStruct = clientInfoStruct;
        }

        /// <summary>
        /// Gets the name of the host that is using a particular license.
        /// </summary>
        public string name
        {
            get { return _clientInfoStruct.user_name; }
        }

        /// <summary>
        /// Gets the host name of the client that is using a particular license.
        /// </summary>
        public string hostName
        {
            get { return _clientInfoStruct.host_name; }
        }

        /// <summary>
        /// Gets a flag indicating if the license is commuted. 
        /// </summary>
        public bool isCommuted => _clientInfoStruct.is_commuted == 1;

        /// <summary>
        /// This property indicates the date when a host for a commuter license expires.
        /// </summary>
        public DateTime expires => Utils.ConvertFromUnixTimestamp(_clientInfoStruct.end_time);
    }
}
