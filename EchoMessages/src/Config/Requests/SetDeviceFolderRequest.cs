/*
 * Pairs a list of device ID strings with one folder ID and an EntityTypeEnum value; it carries no
 * auth token. Constructor arguments run list, entity type, folder.
 */
using System.Collections.Generic;
using Echo.Messages.Enums;

namespace Echo.Messages.Config.Requests
{
    public class SetDeviceFolderRequest
    {
        public List<string> DeviceIDList;
        public EntityTypeEnum EntityType;
        public string FolderID;

        public SetDeviceFolderRequest(List<string> deviceIDList, EntityTypeEnum entityType, string folderID)
        {
            this.DeviceIDList = deviceIDList;
            this.EntityType = entityType;
            this.FolderID = folderID;
        }
    }
}
