/*
 * Response to a backup software update. It adds no fields and has no parameterless constructor, so
 * a status must always be given.
 */
using Echo.Messages.Responses;
using System;

namespace Echo.Messages.Redundancy.Responses
{
    public class UpdateBackupSoftwareResponse : Response
    {
        public UpdateBackupSoftwareResponse(Statuses status, Nullable<int> request_id, ResponseError error) :
            base (status, request_id, error)
        { }
    }
}
