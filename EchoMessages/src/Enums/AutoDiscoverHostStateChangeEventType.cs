/*
 * Kind of host-state change: Add is 0, Remove is 1 and Update is 2.
 */
namespace Echo.Messages.Enums
{
    public enum AutoDiscoverHostStateChangeEventType
    {
        Add,
        Remove,
        Update,
    }
}
