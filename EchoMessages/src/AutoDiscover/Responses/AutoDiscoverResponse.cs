/*
 * Base response for operations that report through one shared Result shape. ResponseResult has a
 * private setter, so only the constructor assigns it, and a null result argument leaves it null.
 * The parameterless constructors of its subclasses pass a fresh Result, so those instances start
 * with an empty one.
 */
using Echo.Messages.Responses;
using System.Collections.Generic;

namespace Echo.Messages.AutoDiscover.Responses
{
    public class AutoDiscoverResponse : Response
    {
        public Result ResponseResult { get; private set; }
        public AutoDiscoverResponse(Statuses status, int? request_id, Result result, ResponseError error) :
            base(status, request_id, error)
        {
            ResponseResult = result;
        }

        public class Result
        {
            public List<DeviceInfo> DeviceInfoList;

            public List<string> IgnoredMACList;
            public string StartIP;
            public string EndIP;
            public string Subnet;
            public string Gateway;
            public List<string> MACToReAssignList;

            /// <summary>
            /// Every list and every string starts empty, so readers can iterate or compare without
            /// null checks unless a field is later set to null.
            /// </summary>
            public Result()
            {
                DeviceInfoList = new List<DeviceInfo>();
                IgnoredMACList = new List<string>();
                StartIP = string.Empty;
                EndIP = string.Empty;
                Subnet = string.Empty;
                Gateway = string.Empty;
                MACToReAssignList = new List<string>();
            }
        }

    }
}
