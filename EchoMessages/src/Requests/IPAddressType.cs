/*
 * manual is 0 and dhcp is 1, matching NetworkMode's MANUAL and DHCP.
 */
namespace Echo.Messages.Requests
{
    public enum IPAddressType
    {
        manual, //0x00
        dhcp //0x01
    };
}
