/*
 * Base for the success-and-message replies; the derived reply types add their own payload fields
 * and pass both values up through this constructor.
 */
using Echo.Messages.Config;
using Newtonsoft.Json;


namespace Echo.Messages.Config.Responses
{
    public class BaseResponse : IResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// IsSuccess and ErrorMessage only mirror Success and Message and are kept out of JSON, so
        /// the same values are not written twice.
        /// </summary>
        [JsonIgnore]
        public bool IsSuccess
        {
            get
            {
                return this.Success;
            }
        }

        [JsonIgnore]
        public string ErrorMessage
        {
            get
            {
                return this.Message;
            }
        }

        public BaseResponse(bool success, string message)
        {
            Success = success;
            Message = message;
        }
    }
}
