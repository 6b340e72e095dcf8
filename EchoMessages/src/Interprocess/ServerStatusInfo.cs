/*
 * Pairs an AppID with its ServerStatus enum value. ControllerInfo.ServerStatusList holds a list of
 * these entries.
 */
using System;
using Echo.Messages.Enums;


namespace Echo.Messages.Interprocess
{
    [Serializable]
    public class ServerStatusInfo
    {

        public string AppID;
        public ServerStatus Status;

        public ServerStatusInfo(string appID, ServerStatus status)
        {
            AppID = appID;
            Status = status;
        }

    }
}
