/*
 * Asks whether a subscription exists by wrapping a whole JoinRequest, so the query is described by
 * the same source, destination and index fields as a join.
 */
using Echo.Messages.Requests.VideoFormatArguments;
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Requests
{
    public class IsSubscribedRequest
    {
        public JoinRequest JoinRequest{get;set;}

        public IsSubscribedRequest(JoinRequest joinRequest)
        {
            this.JoinRequest = joinRequest;
        }
    }
}
