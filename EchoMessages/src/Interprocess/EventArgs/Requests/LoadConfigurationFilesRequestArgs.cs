/*
 * Holds ReplyTo and CorrelationID only. The ID field of LoadConfigurationFilesRequest has no
 * counterpart here.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class LoadConfigurationFilesRequestArgs
    {

        public string ReplyTo;
        public string CorrelationID;

        public LoadConfigurationFilesRequestArgs(string replyTo, string correlationID) {

            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
