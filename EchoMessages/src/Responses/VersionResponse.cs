/*
 * Reports a server name, a vendor and a version string plus a list of module descriptions. All of
 * them sit inside a nested Result that hides the base ResponseResult, and the values are stored as
 * given without checks.
 */
using System;
using System.Collections.Generic;
using Echo.Messages;

namespace Echo.Messages.Responses
{
    public class VersionResponse : Response
    {
        public new Result ResponseResult;

        public VersionResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        public class Result
        {
            public String Server { get; set; }
            public String Vendor { get; set; }
            public String Version { get; set; }
            public List<ModuleDescriptionObject> Modules { get; set; }
            public Result(String server, String vendor, String version, List<ModuleDescriptionObject> modules)
            {
                Server = server;
                Vendor = vendor;
                Version = version;
                Modules = modules;
            }
        }
    }
}
