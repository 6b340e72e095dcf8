/*
 * Names a module and a version string for a require command; both values are stored unchecked.
 */
using System;

namespace Echo.Messages.Requests
{
    public class RequireRequest
    {
        public string ModuleName { get; set; }
        public string Version { get; set; }

        public RequireRequest(string moduleName, string version)
        {
            this.ModuleName = moduleName;
            this.Version = version;
        }
    }
}
