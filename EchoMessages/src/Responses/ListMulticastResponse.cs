/*
 * Returns one multicast entry: its address, stream state, device ID, stream type and stream index.
 * Stream state uses the stock name converter, while stream type uses the custom converter that
 * JoinRequest and LeaveRequest also use.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Echo.Messages.Enums;

namespace Echo.Messages.Responses
{
    public class ListMulticastResponse : Response
    {
        /// <summary>
        /// Result holds a single entry rather than a list, and this field hides the base
        /// ResponseResult.
        /// </summary>
        public new Result ResponseResult;

        public ListMulticastResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        public class Result
        {
            public string Address { get; set; }

            [JsonConverter(typeof(StringEnumConverter))]
            public StreamState StreamState { get; set; }

            public string DeviceID { get; set; }

            [JsonConverter(typeof(TolerantEnumConverter))]
            public StreamTypes StreamType { get; set; }

            public int StreamIndex { get; set; }

            public Result(string address, StreamState state, string device_id, StreamTypes stream_type, int stream_index)
            {
                Address = address;
                StreamState = state;
                DeviceID = device_id;
                StreamType = stream_type;
                StreamIndex = stream_index;
            }
        }
    }
}
