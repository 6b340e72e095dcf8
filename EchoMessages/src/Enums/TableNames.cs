/*
 * Table names numbered by position; window_index is 6 and subscription_index is 7, after the
 * commented 0 to 5.
 */
namespace Echo.Messages.Enums
{
    public enum TableNames
    {
        horiz_transition, //0
        vert_transition, //1
        horiz_read_pointer, //2
        vert_read_pointer, //3
        horiz_write_pointer, //4
        vert_write_pointer, //5
        window_index,
        subscription_index
    }
}
