/*
 * Carries the ID of an added device alongside the success flag and message that BaseResponse
 * holds.
 */
using System;
using Echo.Messages.Config.Responses;

namespace Echo.Messages.Config.Fanout
{
    public class DeviceAdded : BaseResponse
    {
        public String ID { get; set; }

        public DeviceAdded(Boolean success, String message, String id) : base(success, message)
        {
            this.ID = id;
        }
    }
}
