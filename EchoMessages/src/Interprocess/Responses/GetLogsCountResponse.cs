/*
 * Response to a logs-count request that adds a request ID string, a count and a total size to
 * Response. Both constructors set these to an empty string and -1, and they keep those values
 * until a caller assigns them.
 */
using Echo.Messages.Responses;
using System;

namespace Echo.Messages.Interprocess.Responses
{
    public class GetLogsCountResponse : Response
    {
        public string GetLogsRequestID;
        public int Count;
        public int TotalSize;

        /// <summary>
        /// Starts in PROCESSING, with no request id and no error.
        /// </summary>
        public GetLogsCountResponse() :
            base(Statuses.PROCESSING, null, null)
        {
            this.GetLogsRequestID = string.Empty;
            this.Count = -1;
            this.TotalSize = -1;
        }

        public GetLogsCountResponse(Statuses status, Nullable<int> request_id, ResponseError error) :
            base(status, request_id, error)
        {
            this.GetLogsRequestID = string.Empty;
            this.Count = -1;
            this.TotalSize = -1;
        }
    }
}
