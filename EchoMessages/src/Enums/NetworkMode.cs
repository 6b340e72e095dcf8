/*
 * Address mode: MANUAL is 0 and DHCP is 1.
 */
namespace Echo.Messages.Enums
{
    public enum NetworkMode
    {
        MANUAL = 0,
        DHCP = 1
    }
}
