/*
 * Holds only ReplyTo and CorrelationID, since GetControllerConfigurationRequest carries no payload
 * of its own to mirror.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class GetControllerConfigurationRequestArgs
    {

        public string ReplyTo;
        public string CorrelationID;

        public GetControllerConfigurationRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
