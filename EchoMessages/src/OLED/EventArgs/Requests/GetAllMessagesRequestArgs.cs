/*
 * Event arguments holding only ReplyTo and CorrelationID strings; unlike the licensing argument
 * classes it does not derive from BaseLicenseRequestArgs.
 */
using System;
using Echo.Messages.OLED.Requests;
using Echo.Messages.OLED.Responses;

namespace Echo.Messages.OLED.EventArgs.Requests
{
    public class GetAllMessagesRequestArgs
    {
        public string ReplyTo;
        public string CorrelationID;
        public GetAllMessagesRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
