/*
 * Wraps a single updated Folder, with no success flag or message.
 */
namespace Echo.Messages.Config.Fanout
{
    public class FolderUpdated
    {
        public Folder Folder;

        public FolderUpdated(Folder folder)
        {
            this.Folder = folder;
        }
    }
}
