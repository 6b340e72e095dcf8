/*
 * Event arguments carrying a license file's name and bytes along with ReplyTo and CorrelationID.
 * Unlike UploadLicenseRequestArgs it keeps FileData itself and does not derive from
 * BaseLicenseRequestArgs; the byte array is stored by reference.
 */
using System;
using Echo.Messages.Licensing.Requests;
using Echo.Messages.Licensing.Responses;

namespace Echo.Messages.Redundancy.EventArgs.Requests
{
    public class UploadRedundantLicenseToBackupRequestArgs
    {
        public string FileName;
        public byte[] FileData;
        public string ReplyTo;
        public string CorrelationID;

        public UploadRedundantLicenseToBackupRequestArgs(string fileName,
                                                         byte[] fileData,
                                                         string replyTo,
                                                         string correlationID)
        {
            FileName = fileName;
            FileData = fileData;
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
