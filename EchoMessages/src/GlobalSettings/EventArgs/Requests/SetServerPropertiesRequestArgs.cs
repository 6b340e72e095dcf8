/*
 * Carries a list of ServerProperty entries plus ReplyTo and CorrelationID; the constructor keeps
 * the caller's list reference itself, so later changes to that list show through here.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Echo.Messages.GlobalSettings.EventArgs.Requests
{
    public class SetServerPropertiesRequestArgs 
    {
        public List<ServerProperty> ServerPropretyList;

        public string ReplyTo;

        public string CorrelationID;

        public SetServerPropertiesRequestArgs(List<ServerProperty> serverPropertyList, string replyTo, string correlationID)
        {
            ServerPropretyList = serverPropertyList;
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
