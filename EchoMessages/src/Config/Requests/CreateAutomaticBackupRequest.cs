/*
 * A request type with no fields, not even an auth token.
 */
namespace Echo.Messages.Config.Requests
{
    public class CreateAutomaticBackupRequest
    {
        public CreateAutomaticBackupRequest()
        {
        }
    }
}
