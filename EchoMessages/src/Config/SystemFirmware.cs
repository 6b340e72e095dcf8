/*
 * Holds a firmware version string passed in at construction.
 */
using System;

namespace Echo.Messages.Config
{
    public class SystemFirmware
    {
        public string Version;

        public SystemFirmware(string version)
        {
            Version = version;
        }
    }
}
