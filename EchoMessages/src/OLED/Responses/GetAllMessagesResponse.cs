/*
 * Response holding OLEDMessage entries. Both constructors start MessageList empty and non-null;
 * the parameterless one also gives a PROCESSING status with no request ID or error.
 */
using System.Collections.Generic;
using Echo.Messages.Responses;

namespace Echo.Messages.OLED.Responses
{
    public class GetAllMessagesResponse : Response
    {
        public List<OLEDMessage> MessageList;

        public GetAllMessagesResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            MessageList = new List<OLEDMessage>();
        }

        public GetAllMessagesResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
            MessageList = new List<OLEDMessage>();
        }
    }
}
