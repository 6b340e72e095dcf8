/*
 * Adds no fields to Response; the parameterless constructor starts in PROCESSING, the other takes
 * status, request ID and error.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Config.Responses
{
    public class SetLayoutFolderResponse : Response
    {
        public SetLayoutFolderResponse() : base(Response.Statuses.PROCESSING) {}
        public SetLayoutFolderResponse (Statuses status, int? request_id, ResponseError error) : base (status, request_id, error) { }
    }
}
