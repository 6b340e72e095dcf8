/*
 * Carries one string, stored in IcronMACAddress from the deviceID argument, with BaseResponse's
 * success flag and message.
 */
using Echo.Messages.Config.Responses;
using System;

namespace Echo.Messages.Config.Fanout
{
    public class IcronUpdated : BaseResponse
    {
        public string IcronMACAddress;

        public IcronUpdated (Boolean success, String message, string deviceID) : base(success, message)
        {
            this.IcronMACAddress = deviceID;
        }
    }
}
