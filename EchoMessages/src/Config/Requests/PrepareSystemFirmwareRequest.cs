/*
 * Pairs a version string with a list of device ID strings; it carries no auth token and is not a
 * BaseRequest.
 */
using System;
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class PrepareSystemFirmwareRequest
    {
        public string Version;
        public List<string> DeviceIDList;

        public PrepareSystemFirmwareRequest(string version, List<string> deviceIDList)
        {
            Version = version;
            DeviceIDList = deviceIDList;
        }
    }
}
