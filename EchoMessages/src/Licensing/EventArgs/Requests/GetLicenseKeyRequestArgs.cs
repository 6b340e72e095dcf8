/*
 * Pairs a GetLicenseKeyRequest with ReplyTo and CorrelationID, which the constructor forwards to
 * BaseLicenseRequestArgs; the request object is kept by reference as given.
 */
using System;
using Echo.Messages.Licensing.Requests;
using Echo.Messages.Licensing.Responses;

namespace Echo.Messages.Licensing.EventArgs.Requests
{
    public class GetLicenseKeyRequestArgs : BaseLicenseRequestArgs
    {
        public GetLicenseKeyRequest Request;

        public GetLicenseKeyRequestArgs(GetLicenseKeyRequest request, string replyTo, string correlationID)
            :base(replyTo, correlationID)
        {
            Request = request;
        }
    }

}
