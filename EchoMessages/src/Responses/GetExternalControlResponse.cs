/*
 * Reports external control settings. Both constructors create an empty settings object, and the
 * parameterless one starts in PROCESSING with no request ID and no error.
 */
using Echo.Messages;

namespace Echo.Messages.Responses
{
    public class GetExternalControlResponse : Response
    {
        public GlobalSettings.ExternalControl ExternalControl;

        public GetExternalControlResponse() : base(Statuses.PROCESSING, null, null)
        {
            ExternalControl = new GlobalSettings.ExternalControl();
        }

        public GetExternalControlResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
            ExternalControl = new GlobalSettings.ExternalControl();
        }
    }
}
