/*
 * Sets the IP configuration of a target: an address type plus address, mask and gateway strings.
 * The strings are stored unparsed, and the Type enum has no name converter here, unlike the other
 * enums in these requests.
 */
using System;
using Echo.Messages;
using Echo.Messages.Enums;

namespace Echo.Messages.Requests
{
    public class SetIPRequest : SetRequest
    {
        public IPAddressType Type{ get; set; }
        public string Address { get; set; }
        public string Mask { get; set; }
        public string Gateway { get; set; }

        public SetIPRequest(TargetGroups targetGroup, string target, IPAddressType type, string address, string mask, string gateway)
         : base(targetGroup, target)
        {
            this.Type = type;
            this.Address = address;
            this.Mask = mask;
            this.Gateway = gateway;
        }
    }
}
