/*
 * Event payload wrapping one GetIndividualIcronInfoResponse by reference. Readers get the same
 * object, so changes to its IcronInfo are visible to whoever raised it.
 */
using Echo.Messages.Aggregate.Responses;
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Responses
{
    public class GetIndividualIcronInfoEventArgs
    {
        public GetIndividualIcronInfoResponse GetIndividualIcronInfoResponse;
        public GetIndividualIcronInfoEventArgs(GetIndividualIcronInfoResponse getIndividualIcronInfoResponse)
        {
            GetIndividualIcronInfoResponse = getIndividualIcronInfoResponse;
        }
    }
}
