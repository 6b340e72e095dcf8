/*
 * Codes start at 1, so default(HdmiVic), which is 0, has no name.
 */
namespace Echo.Messages.Enums
{
    public enum HdmiVic
    {
        _3840x2160_30Hz = 1,
        _3840x2160_25Hz = 2,
        _3840x2160_24Hz = 3,
        _4096x2160_24Hz = 4
    }
}
