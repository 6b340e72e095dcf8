/*
 * HDCP versions as codes 0 to 2, with NONE at 0.
 */
namespace Echo.Messages.Enums
{
    public enum HDCPVersion
    {
        NONE = 0x00,
        HDCP_1_4 = 0x01,
        HDCP_2_2 = 0x02
    }
}
