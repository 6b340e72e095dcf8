/*
 * DISABLED is 0 and ENABLED is 1, by position.
 */
namespace Echo.Messages.Icron.Responses
{
    public enum VHUB
    {
        DISABLED,
        ENABLED
    };
}
