/*
 * Holds a sender IP and a software byte array, the same fields as UpdateBackupSoftwareRequest,
 * plus ReplyTo and CorrelationID. The array reference is stored, not copied.
 */
using System;

namespace Echo.Messages.Redundancy.EventArgs.Requests
{
    public class UpdateBackupSoftwareRequestArgs
    {
        public string SenderIP;
        public byte[] PrimaryControllerSoftware;
        public string ReplyTo;
        public string CorrelationID;

        public UpdateBackupSoftwareRequestArgs(string senderIP, byte[] primaryControllerSoftware, string replyTo, string correlationID)
        {
            this.SenderIP = senderIP;
            this.PrimaryControllerSoftware = primaryControllerSoftware;
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
