/*
 * Carries a Fanout boolean flag plus the encrypted auth token that BaseRequest stores.
 */
using System;

namespace Echo.Messages.Config.Requests
{
    public class SyncDevicesRequest : BaseRequest
    {
        public Boolean Fanout;

        public SyncDevicesRequest(string encryptedAuthToken, Boolean fanout) : base(encryptedAuthToken)
        {
            this.Fanout = fanout;
        }
    }
}
