/*
 * Selects one RS232 server kind; None is 0, which is the default value.
 */
namespace Echo.Messages.Enums
{
    public enum ActiveRS232Server
    {
        None,
        JsonApi,
        XYSwitch
    }
}
