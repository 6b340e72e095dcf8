/*
 * Bundles the ActiveRS232Server choice with ReplyTo and CorrelationID; the constructor copies all
 * three arguments into public fields without checking them.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using System;

namespace Echo.Messages.GlobalSettings.EventArgs.Requests
{
    public class SetActiveRS232ServerRequestArgs 
    {
        public ActiveRS232Server ActiveServer;
        public string ReplyTo;
        public string CorrelationID;

        public SetActiveRS232ServerRequestArgs(ActiveRS232Server activeServer, string replyTo, string correlationID)
        {
            ActiveServer = activeServer;
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
