/*
 * Wraps a Response object in a property named BaseResponse, alongside the success flag and message
 * inherited from the BaseResponse class.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Config.Responses
{
    public class HasAccessToResponse : BaseResponse
    {
        public Response BaseResponse { get; set; }

        public HasAccessToResponse(bool success, string message, Response baseResponse) : base(success, message)
        {
            this.BaseResponse = baseResponse;
        }
    }
}
