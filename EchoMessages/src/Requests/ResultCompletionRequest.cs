/*
 * Refers back to an earlier request by its ID and carries a response type string. The
 * settings-changed subclass adds an event type, serialized by name, and passes the shared values
 * through the base constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Echo.Messages.Enums;

namespace Echo.Messages.Requests
{
    public class ResultCompletionRequest
    {
        public int RequestID { get; set; }
        public string ResponseType { get; set; }

        public ResultCompletionRequest(int request_id, string responseType)
        {
            this.RequestID = request_id;
            this.ResponseType = responseType;
        }
    }

    public class ResultCompletionSettingsChangedRequest : ResultCompletionRequest
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public EventTypes EventType;

        public ResultCompletionSettingsChangedRequest(int request_id, string responseType, EventTypes eventType)
            : base(request_id, responseType)
        {
            this.EventType = eventType;
        }
    }
}
