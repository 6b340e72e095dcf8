/*
 * DHCP is 0 here but 1 in NetworkMode, so map between them by name.
 */
namespace Echo.Messages.Icron.Responses
{
    public enum NetworkAcquisitionMode
    {
        DHCP,
        STATIC
    };
}
