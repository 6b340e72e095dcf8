/*
 * Carries an app-started ID only, with no ReplyTo or CorrelationID fields.
 */
using System;

using Echo.Messages.Interprocess.Fanout;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class AppStartedRequestArgs
    {

        public string ID;

        public AppStartedRequestArgs(string id)
        {
            ID = id;
        }

    }
}
