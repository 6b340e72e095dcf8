/*
 * Outcomes of a login attempt. Success is 0, which is also the value of default(LoginStatus).
 */
namespace Echo.Messages.Config
{
    public enum LoginStatus
    {
        Success,
        Failed,
        Locked,
        PasswordExpired,
        MustChangePasswordAndSetSecurityQuestions,
        UserIDEmpty,
        PasswordEmpty,
        InvalidUserID
    }
}
