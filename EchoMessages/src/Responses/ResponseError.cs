/*
 * Pairs an error code with a readable message. Response keeps one of these as its Error, and its
 * ErrorMessage property returns this Message.
 */
namespace Echo.Messages.Responses
{
    public class ResponseError
    {
        public enum Errors
        {
            ILLEGAL_ARGUMENT,

            INVALID_COMMAND,

            INVALID_STATE,

            IO_ERROR,

            OUT_OF_MEMORY,

            UNSUPPORTED_FEATURE,

            VERSION,

            INTERNAL_ERROR,

            NOT_IMPLEMENTED,

            MULTIVIEW_LAYOUT_STATE,

            RESOURCE_NOT_FOUND,

            /// <summary>
            /// PARSE_FAILED, RABBITMQ_TIMEOUT and ACCESS_DENIED are the codes that Response's
            /// prebuilt JSON strings carry.
            /// </summary>
            PARSE_FAILED,

            RABBITMQ_TIMEOUT,

            ACCESS_DENIED,

            AutoDiscover,
        };

        public Errors Error { get; set; }
        public string Message { get; set; }

        public ResponseError(Errors error, string message)
        {
            Error = error;
            Message = message;
        }

    }
}
