/*
 * Event payload wrapping one SetIndividualIcronInfoResponse. The field is named
 * SetIndividualIcronIPResponse, so readers must use that name.
 */
using System;
using Echo.Messages.Aggregate.Responses;

namespace Echo.Messages.IxtaRio.EventArgs.Responses
{
    public class SetIndividualIcronInfoEventArgs
    {
        public SetIndividualIcronInfoResponse SetIndividualIcronIPResponse;
        public SetIndividualIcronInfoEventArgs(SetIndividualIcronInfoResponse setIndividualIcronIPResponse)
        {
            SetIndividualIcronIPResponse = setIndividualIcronIPResponse;
        }
    }
}
