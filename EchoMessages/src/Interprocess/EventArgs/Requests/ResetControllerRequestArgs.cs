/*
 * Event data for a controller reset: two option flags plus the ReplyTo channel and a
 * CorrelationID. All four are copied straight from the constructor arguments without validation,
 * and null strings are accepted.
 */
using Echo.Messages.Interprocess.Requests;
using System;
using Echo.Messages.Interprocess.Enums;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class ResetControllerRequestArgs
    {
        public bool ResetRedundantController;
        public bool KeepInitialSettings;
        public string ReplyTo;
        public string CorrelationID;

        public ResetControllerRequestArgs(bool resetRedundantController, bool keepInitialSettings, string replyTo, string correlationID)
        {
            this.ResetRedundantController = resetRedundantController;
            this.KeepInitialSettings = keepInitialSettings;
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
