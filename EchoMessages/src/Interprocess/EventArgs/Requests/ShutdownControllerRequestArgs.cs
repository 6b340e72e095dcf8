/*
 * Request payload naming a target by IP string, plus the ReplyTo channel and a CorrelationID. No
 * value is validated or normalised.
 */
namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    using System;

    public class ShutdownControllerRequestArgs
    {
        public string IP;
        public string ReplyTo;
        public string CorrelationID;

        public ShutdownControllerRequestArgs(string ip, string replyTo, string correlationID)
        {
            this.IP = ip;
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
