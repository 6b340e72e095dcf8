/*
 * Request payload with no settings data, only ReplyTo and CorrelationID, both set by the
 * constructor as public fields.
 */
using Newtonsoft.Json;
using System;

namespace Echo.Messages.GlobalSettings.EventArgs.Requests
{
    public class GetSettingsRequestArgs 
    {
        public string ReplyTo;

        public string CorrelationID;

        public GetSettingsRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
