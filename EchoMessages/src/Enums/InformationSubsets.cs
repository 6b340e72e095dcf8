/*
 * Names are lowercase, so ToString gives text such as "edid"; None is 8.
 */
namespace Echo.Messages.Enums
{
    public enum InformationSubsets
    {
        device,
        edid,
        gpio,
        hello,
        identity,
        list,
        settings,
        temperature,
        None
    }
}
