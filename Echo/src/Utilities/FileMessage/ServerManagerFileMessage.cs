/*
 * Defines two data holders: ServerManagerFileMessage pairs a message kind with a package string,
 * and ServerInfoFileMessage pairs a controller type with a list of server status entries. Both
 * only store their constructor arguments in public fields.
 */
using Echo.Messages.Enums;
using Echo.Messages.Interprocess;
using System.Collections.Generic;

namespace Echo.Utilities.FileMessage
{
    public class ServerManagerFileMessage
    {
        public enum MessageType
        {
            None,
            ServerInfo,
        }

        public MessageType Message;
        public string Package;

        public ServerManagerFileMessage(MessageType message, string package)
        {
            Message = message;
            Package = package;
        }
    }

    public class ServerInfoFileMessage
    {
        public ControllerType ControllerType;
        public List<ServerStatusInfo> ServerList;

        public ServerInfoFileMessage(ControllerType controllerType, List<ServerStatusInfo> serverList)
        {
            ControllerType = controllerType;
            ServerList = serverList;
        }
    }
}
