/*
 * Ping message carrying the sender's IP, a controller type, a list of redundant config hashes, a
 * version string and an IsPrimary flag. The constructor stores each argument as passed with no
 * checks; the list is shared by reference, and a null list stays null.
 */
using System;
using System.Collections.Generic;
using Echo.Messages.Enums;

namespace Echo.Messages.Redundancy.Requests
{
    public class PingRequest
    {
        public string SenderIP;
        public ControllerType ControllerType;
        public List<string> RedundantConfigHashList;
        public string Version;
        public bool IsPrimary;

        public PingRequest(string senderIP,
                                   ControllerType controllerType,
                                   List<string> redundantConfigHashList,
                                   string version,
                                   bool isPrimary)
        {
            SenderIP = senderIP;
            ControllerType = controllerType;
            RedundantConfigHashList = redundantConfigHashList;
            Version = version;
            IsPrimary = isPrimary;
        }
    }
}
