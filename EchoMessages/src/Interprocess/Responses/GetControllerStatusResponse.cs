/*
 * Wraps one ControllerInfo snapshot in a Response.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class GetControllerStatusResponse : Response
    {

        public ControllerInfo ControllerInfo;

        public GetControllerStatusResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            // Null on a PROCESSING response, so readers must check it before use.
            ControllerInfo = null;
        }


        public GetControllerStatusResponse(Statuses status, int? request_id, ResponseError error, ControllerInfo controllerInfo)
            :base(status, request_id, error)
        {
            // Stored by reference, so later changes to the passed ControllerInfo show through
            // here.
            ControllerInfo = controllerInfo;
        }
    }
}
