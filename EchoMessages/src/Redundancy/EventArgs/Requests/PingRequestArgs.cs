/*
 * Event arguments mirroring the five fields of PingRequest, with the hash list named
 * ConfigHashList here instead of RedundantConfigHashList, plus ReplyTo and CorrelationID. The
 * constructor stores every value as passed; the list is kept by reference, so later changes the
 * caller makes to it show here.
 */
using Echo.Messages.Enums;
using System;
using System.Collections.Generic;

namespace Echo.Messages.Redundancy.EventArgs.Requests
{
    public class PingRequestArgs
    {
        public string SenderIP;
        public ControllerType ControllerType;
        public List<string> ConfigHashList;
        public string Version;
        public bool IsPrimary;
        public string ReplyTo;
        public string CorrelationID;

        public PingRequestArgs(string senderIP, ControllerType controllerType, List<string> configHashList, string version, bool isPrimary,
                               string replyTo,
                               string correlationID)
        {
            SenderIP = senderIP;
            ControllerType = controllerType;
            ConfigHashList = configHashList;
            Version = version;
            IsPrimary = isPrimary;
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
