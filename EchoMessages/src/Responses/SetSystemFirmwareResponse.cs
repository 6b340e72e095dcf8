/*
 * Gathers per-update firmware responses in a list that both constructors start empty. The
 * parameterless form also starts as PROCESSING with no request ID and no error.
 */
using System.Collections.Generic;
using Echo.Messages;

namespace Echo.Messages.Responses
{
    public class SetSystemFirmwareResponse : Response
    {
        public List<UpdateFirmwareResponse> UpdateFirmwareResponseList;

        public SetSystemFirmwareResponse() : base(Statuses.PROCESSING, null, null)
        {
            UpdateFirmwareResponseList = new List<UpdateFirmwareResponse>();
        }

        public SetSystemFirmwareResponse(Statuses status, int? request_id, ResponseError error)
                 : base(status, request_id, error)
        {
            UpdateFirmwareResponseList = new List<UpdateFirmwareResponse>();
        }
    }
}
