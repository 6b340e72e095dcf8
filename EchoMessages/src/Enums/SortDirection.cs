/*
 * Sort order: AtoZ is 0 and ZtoA is 1.
 */
namespace Echo.Messages.Enums
{
    public enum SortDirection
    {
        AtoZ,
        ZtoA
    };
}
