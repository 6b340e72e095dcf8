/*
 * Holds only ReplyTo and CorrelationID; GetConfigFilesRequest has no fields, so there is nothing
 * else to copy.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class GetConfigFilesRequestArgs
    {

        public string ReplyTo;
        public string CorrelationID;

        public GetConfigFilesRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
