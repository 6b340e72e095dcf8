/*
 * Carries only a license file name, not its bytes, plus ReplyTo and CorrelationID forwarded to
 * BaseLicenseRequestArgs; UploadLicenseRequest, by contrast, also holds FileData.
 */
using System;
using Echo.Messages.Licensing.Requests;
using Echo.Messages.Licensing.Responses;

namespace Echo.Messages.Licensing.EventArgs.Requests
{
    public class UploadLicenseRequestArgs : BaseLicenseRequestArgs
    {
        public string FileName;
        
        public UploadLicenseRequestArgs(string fileName,
                                        string replyTo, string correlationID)
            :base(replyTo, correlationID)
        {
            FileName = fileName;
        }
    }
}
