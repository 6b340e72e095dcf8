/*
 * Connector codes; AUTOMATIC is 0x20, which is 32, not 2.
 */
namespace Echo.Messages.Enums
{
    public enum ConnectorType
    {
        HDMI = 0x00,
        DISPLAY_PORT = 0x01,
        AUTOMATIC = 0x20
    };
}
