/*
 * Device groups to target, with codes 0 to 3 and NONE at 0.
 */
namespace Echo.Messages.Enums
{
    public enum TargetGroups
    {
        NONE = 0,
        ALL = 1,
        ALL_TX = 2,
        ALL_RX = 3
    };
}
