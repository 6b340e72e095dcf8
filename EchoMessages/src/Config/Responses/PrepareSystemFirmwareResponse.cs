/*
 * Derives from Response and holds a string-to-string dictionary that each constructor sets to a
 * new empty instance; the parameterless one starts in PROCESSING status.
 */
using Echo.Messages.Responses;
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class PrepareSystemFirmwareResponse : Response
    {
        public Dictionary<string, string> DeviceFirmware;

        public PrepareSystemFirmwareResponse() : base(Response.Statuses.PROCESSING) { this.DeviceFirmware = new Dictionary<string, string>(); }
        public PrepareSystemFirmwareResponse(Response.Statuses status, int? request_id, ResponseError error) : base(status, request_id, error) { this.DeviceFirmware = new Dictionary<string, string>(); }
    }
}
