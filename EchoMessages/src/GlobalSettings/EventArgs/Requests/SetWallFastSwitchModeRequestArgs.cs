/*
 * Holds an enabled flag with ReplyTo and CorrelationID, each assigned unchanged by the constructor
 * to a public, writable field.
 */
using Newtonsoft.Json;
using System;

namespace Echo.Messages.GlobalSettings.EventArgs.Requests
{
    public class SetWallFastSwitchModeRequestArgs
    {
        public bool Enabled;

        public string ReplyTo;

        public string CorrelationID;

        public SetWallFastSwitchModeRequestArgs(bool enabled, string replyTo, string correlationID)
        {
            Enabled = enabled;
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
