/*
 * Defines the common reply shape of a status, a request number and an optional error, read and
 * written with Newtonsoft.Json. The two other constructors chain into the three-argument one,
 * which turns a missing request number into -1. IsSuccess and ErrorMessage are computed from the
 * stored fields and left out of JSON.
 */
using Newtonsoft.Json;
using System;

namespace Echo.Messages.Responses
{
    public class Response : IResponse
    {
        public enum Statuses
        {
            SUCCESS,
        
            ERROR,

            PROCESSING,

            TIMEOUT,

            NOTIFICATION
        };

        /// <summary>
        /// Prebuilt JSON bodies for failures that have no request number, so request_id is null.
        /// Their Error names match ResponseError.Errors members.
        /// </summary>
        public const string jsonTimeOut = "{\"status\":\"TIMEOUT\",\"request_id\":null,\"result\":null,\"error\":{\"Error\":\"RABBITMQ_TIMEOUT\",\"Message\":\"RabbitMQ message processing was cancelled\"}}";
        public const string jsonParseError = "{\"status\":\"ERROR\",\"request_id\":null,\"result\":null,\"error\":{\"Error\":\"PARSE_FAILED\",\"Message\":\"Unable to serialize or deserialize RabbitMQ message\"}}";
        public const string jsonAccessDenied = "{\"status\":\"ERROR\",\"request_id\":null,\"result\":null,\"error\":{\"Error\":\"ACCESS_DENIED\",\"Message\":\"Access denied to devices\"}}";

        public Statuses Status { get; set; }
        /// <summary>
        /// Holds -1 when the reply was built without a request number.
        /// </summary>
        public int RequestID { get; set; }
        public ResponseError Error { get; set; }

        [JsonIgnore]
        public bool IsSuccess
        {
            get
            {
                return (Status == Statuses.SUCCESS);
            }
        }

        [JsonIgnore]
        public string ErrorMessage
        {
            get
            {
                // With no Error this returns an empty string instead of null.
                if (Error != null)
                {
                    return Error.Message;
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Used by derived replies that fill in their status later; no request number, no error.
        /// </summary>
        protected Response() : this(Statuses.SUCCESS, null, null) { }

        public Response(Statuses status, int? request_id = null) : this(status, request_id, null) { }

        /// <summary>
        /// Newtonsoft.Json builds replies through this constructor, matching JSON fields to these
        /// parameter names.
        /// </summary>
        [JsonConstructor]
        public Response(Statuses status, int? request_id, ResponseError error)
        {
            Status = status;
            // Example: request_id 12 gives RequestID 12, and null gives -1.
            RequestID = (request_id != null )? (int)request_id : - 1;
            Error = error;
        }

        /// <summary>
        /// Returns a SUCCESS reply with RequestID -1 and no error.
        /// </summary>
        public static Response MockSuccessResponse()
        {
            return new Response(Statuses.SUCCESS, null, null);
        }
    }
}
