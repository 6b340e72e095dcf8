    /*
     * Request payload holding an IP string, the ReplyTo channel and a CorrelationID, each assigned
     * directly from the constructor arguments.
     */
    namespace Echo.Messages.Interprocess.EventArgs.Requests
    {
        using System;
        public class StopAppStartRequestArgs
        {
            public string IP;
            public string ReplyTo;
            public string CorrelationID;

            public StopAppStartRequestArgs(string ip, string replyTo, string correlationID)
            {
                this.IP = ip;
                this.ReplyTo = replyTo;
                this.CorrelationID = correlationID;
            }
        }
    }
