/*
 * Lists the same eight names in the same order as TableNames in Echo.Messages.Enums, so equal
 * names have equal values from 0 to 7.
 */
namespace Echo.Messages.Enumss
{
    public enum TableName
    {
        horiz_transition,
        vert_transition,
        horiz_read_pointer,
        vert_read_pointer,
        horiz_write_pointer,
        vert_write_pointer,
        window_index,
        subscription_index,
    }
}
