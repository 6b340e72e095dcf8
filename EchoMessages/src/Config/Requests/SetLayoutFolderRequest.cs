/*
 * Pairs a list of layout ID strings with one folder ID; it carries no auth token.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class SetLayoutFolderRequest
    {
        public List<string> LayoutIDList;
        public string FolderID;

        public SetLayoutFolderRequest(List<string> layoutIDList, string folderID)
        {
            this.LayoutIDList = layoutIDList;
            this.FolderID = folderID;
        }
    }
}
