/*
 * Response with no fields of its own; the status, request id and error all go to the base
 * Response.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Aggregate.Responses
{
    public class XYTakeClearResponse : Response
    {
        public XYTakeClearResponse(Statuses status, int? request_id, ResponseError error) :
            base(status, request_id, error) { }

        /// <summary>
        /// Returns SUCCESS with no request id and no error.
        /// </summary>
        public static XYTakeClearResponse MockSuccessResponse()
        {
            return new XYTakeClearResponse(Statuses.SUCCESS, null, null);
        }
    }
}
