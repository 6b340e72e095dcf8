/*
 * Copies All and AppIDList from a StopAppsRequest and adds reply routing. The list is shared with
 * the request rather than copied, and passing a null request throws NullReferenceException.
 */
namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    using Echo.Messages.Interprocess.Requests;
    using System;
    using System.Collections.Generic;

    public class StopAppsRequestArgs
    {
        public bool All;
        public List<string> AppIDList;
        public string ReplyTo; //The senders channel to receive replys on.
        public string CorrelationID;

        public StopAppsRequestArgs(StopAppsRequest request, string replyTo, string correlationID)
        {
            this.All = request.All;
            this.AppIDList = request.AppIDList;
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
