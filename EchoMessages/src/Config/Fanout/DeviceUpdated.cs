/*
 * Carries the ID of an updated device and the Sender string passed in, plus BaseResponse's success
 * flag and message.
 */
using System;
using Echo.Messages.Config.Responses;

namespace Echo.Messages.Config.Fanout
{
    public class DeviceUpdated : BaseResponse
    {
        public string Sender { get; set; }
        public String ID { get; set; }

        public DeviceUpdated(Boolean success, String message, String sender, String id) : base(success, message)
        {
            this.Sender = sender;
            this.ID = id;
        }
    }
}
