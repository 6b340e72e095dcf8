using Echo.Messages.Enums;
using Echo.Messages.Responses;

namespace Echo.Messages.KeyExchange.Responses
{
    /// <summary>
    /// Result carries secrets encrypted with the caller's public key; only the holder of the
    /// matching private key can read them.
    /// </summary>
    public class GetGlobalPasswordResponse : Response
    {
        public Result ResponseResult;

        public GetGlobalPasswordResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        public class Result
        {
            /// <summary>
            /// The device's current Global Password encrypted with the request's public key
            /// </summary>
            public string Base64EncodedEncryptedGlobalPassword { get; set; }
            /// <summary>
            /// The device's Auth_token encrypted with the request's public key
            /// </summary>
            public string EncryptedAuthToken { get; set; }

            public Result(string base64EncodedEncryptedGlobalPassword, string encryptedAuthToken)
            {
                Base64EncodedEncryptedGlobalPassword = base64EncodedEncryptedGlobalPassword;
                EncryptedAuthToken = encryptedAuthToken;
            }
        }
    }
}
