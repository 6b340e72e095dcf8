/*
 * Action tied to a button, numbered explicitly starting from NONE at 0.
 */
namespace Echo.Messages.Enums
{
    public enum ButtonAction
    {
        NONE = 0,
        SEND_EDID = 1,
        SWITCH_VIDEO_INPUT = 2
    };
}
