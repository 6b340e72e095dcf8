/*
 * Wraps one Folder to add; it carries no auth token.
 */
namespace Echo.Messages.Config.Requests
{
    public class FolderAddRequest
    {
        public Folder Folder;

        public FolderAddRequest(Folder folder)
        {
            this.Folder = folder;
        }
    }
}
