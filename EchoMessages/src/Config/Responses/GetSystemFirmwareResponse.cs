/*
 * Derives from Response, not BaseResponse, and holds a SystemFirmware list that both constructors
 * set to a new empty list, so it is never null right after construction.
 */
using Echo.Messages.Responses;
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class GetSystemFirmwareResponse : Response
    {
        public List<SystemFirmware> SystemFirmwareList;

        public GetSystemFirmwareResponse() : base(Response.Statuses.PROCESSING) { this.SystemFirmwareList = new List<SystemFirmware>(); }
        public GetSystemFirmwareResponse (Statuses status, int? request_id, ResponseError error) : base (status, request_id, error)
        {
            this.SystemFirmwareList = new List<SystemFirmware>();
        }
    }
}
