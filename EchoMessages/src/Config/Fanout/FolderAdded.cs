/*
 * Wraps a single Folder, with no success flag or message.
 */
namespace Echo.Messages.Config.Fanout
{
    public class FolderAdded
    {
        public Folder Folder;

        public FolderAdded(Folder folder)
        {
            this.Folder = folder;
        }
    }
}
