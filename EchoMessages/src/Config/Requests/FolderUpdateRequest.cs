/*
 * Wraps one Folder to update; it carries no auth token.
 */
namespace Echo.Messages.Config.Requests
{
    public class FolderUpdateRequest
    {
        public Folder Folder;

        public FolderUpdateRequest(Folder folder)
        {
            this.Folder = folder;
        }
    }
}
