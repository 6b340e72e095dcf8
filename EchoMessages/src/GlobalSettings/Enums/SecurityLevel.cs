/*
 * Security level; Basic is 0 and therefore the default.
 */
namespace Echo.Messages.GlobalSettings.Enums
{
    public enum SecurityLevel
    {
        Basic,
        Stringent
    }


}
