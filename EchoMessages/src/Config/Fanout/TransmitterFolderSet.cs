/*
 * Pairs a list of device ID strings with a single folder ID; it is not a BaseResponse and has no
 * success flag.
 */
using System;
using System.Collections.Generic;

namespace Echo.Messages.Config.Fanout
{
    public class TransmitterFolderSet
    {
        public List<String> DeviceIDList;
        public string FolderID;

        public TransmitterFolderSet(List<String> deviceIDList, string folderID)
        {
            this.DeviceIDList = deviceIDList;
            this.FolderID = folderID;
        }
    }
}
