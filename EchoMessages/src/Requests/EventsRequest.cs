/*
 * Asks for events and carries the last event ID that was seen, which may be null.
 */
namespace Echo.Messages.Requests
{
    public class EventsRequest
    {
        public int? LastEventID { get; set; }

        public EventsRequest(int? last_event_id)
        {
            LastEventID = last_event_id;
        }
    }
}
