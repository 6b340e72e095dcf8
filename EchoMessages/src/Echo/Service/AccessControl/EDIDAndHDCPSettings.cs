/*
 * EDID bytes plus two HDCP flags; a null Edid is skipped when applied.
 */
namespace Echo.Service.AccessControl
{
    public class EDIDAndHDCPSettings
    {
        public byte[] Edid = null;
        public bool EnableHdcp = false;
        public bool DisableHdcp22 = false;
    }
}
