/*
 * Pairs BaseResponse's success flag and message with a list of DeletedDeviceObject entries; the
 * list reference is stored as passed, so null is kept.
 */
using System;
using System.Collections.Generic;
using Echo.Messages.Config.Responses;

namespace Echo.Messages.Config.Fanout
{
    public class DeviceDeleted : BaseResponse
    {
        public List<DeletedDeviceObject> DeletedDeviceList { get; set; }

        public DeviceDeleted(Boolean success, String message, List<DeletedDeviceObject> deletedDeviceList) : base(success, message)
        {
            DeletedDeviceList = deletedDeviceList;
        }
    }
}
