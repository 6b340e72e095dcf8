/*
 * Carries only a ServerProperty list, without ReplyTo or CorrelationID; the constructor keeps the
 * given list reference.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Echo.Messages.GlobalSettings.Requests
{
    public class SetServerPropertiesRequest
    {
        public List<ServerProperty> ServerPropretyList;

        public SetServerPropertiesRequest(List<ServerProperty> serverPropertyList)
        {
            ServerPropretyList = serverPropertyList;
        }
    }
}
