/*
 * Pairs a list of layout IDs with a single folder ID; it is not a BaseResponse and has no success
 * flag.
 */
using System;
using System.Collections.Generic;

namespace Echo.Messages.Config.Fanout
{
    public class LayoutFolderSet
    {
        public List<String> LayoutIDList;
        public string FolderID;

        public LayoutFolderSet(List<String> layoutIDList, string folderID)
        {
            this.LayoutIDList = layoutIDList;
            this.FolderID = folderID;
        }
    }
}
