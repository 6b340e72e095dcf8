/*
 * Sets the base success flag from whether loginResult.Result equals LoginStatus.Success, not from
 * the success argument, so loginResult must be non-null.
 */
namespace Echo.Messages.Config.Responses
{
    public class ValidateUserResponse : BaseResponse
    {
        public LoginResult LoginResult;

        public ValidateUserResponse(LoginResult loginResult, bool success, string message) : base(loginResult.Result == LoginStatus.Success, message)
        {
            this.LoginResult = loginResult;
        }
    }
}
