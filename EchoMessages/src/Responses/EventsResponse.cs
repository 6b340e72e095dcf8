/*
 * Returns a list of events inside a nested Result. The new field hides the base ResponseResult, so
 * only code that holds this type sees the typed list.
 */
using System.Collections.Generic;
using Echo.Messages;

namespace Echo.Messages.Responses
{
    public class EventsResponse : Response
    {
        public new Result ResponseResult;

        public EventsResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        public class Result
        {
            public List<Echo.Messages.EventObject> Events { get; set; }
            public Result(List<EventObject> events)
            {
                Events = events;
            }
        }
    }
}
